using UnityEngine;
using TMPro;

/// <summary>
/// The World Cup podium animation for place 1, 2 or 3.
/// </summary>
public class WCWinAnimation : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI placeText;

    public void PlayAnim(int place)
    {
        placeText.text = place.ToString();
        gameObject.SetActive(true);
    }
}
