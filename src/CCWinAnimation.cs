using UnityEngine;

/// <summary>
/// The Crazy Cup champion animation.
/// </summary>
public class CCWinAnimation : MonoBehaviour
{
    public void PlayAnim()
    {
        gameObject.SetActive(true);
    }
}
