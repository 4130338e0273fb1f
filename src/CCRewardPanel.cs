using UnityEngine;

/// <summary>
/// The reward shown after a won block of nine Crazy Cup stages.
/// </summary>
public class CCRewardPanel : MonoBehaviour
{
    public void Init()
    {
        gameObject.SetActive(true);
    }
}
