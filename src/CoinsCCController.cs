using UnityEngine;

/// <summary>
/// Hands out the Crazy Cup coins that CCManager places beside each bot.
/// </summary>
public class CoinsCCController : MonoBehaviour
{
    public static CoinsCCController instance;

    [SerializeField] private GameObject coinPrefab;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A new coin, or null when no coin prefab is set.
    /// </summary>
    public GameObject GetCoins()
    {
        if (coinPrefab == null)
        {
            return null;
        }
        return Instantiate(coinPrefab);
    }
}
