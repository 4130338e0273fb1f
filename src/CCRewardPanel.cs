using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward shown after a won block of nine Crazy Cup stages; its button takes the player back
/// to the cup menu and clears the waiting reward.
/// </summary>
public class CCRewardPanel : MonoBehaviour
{
    [SerializeField] private Button continueBtn;

    private void Start()
    {
        continueBtn.onClick.AddListener(Continue);
    }

    public void Init()
    {
        gameObject.SetActive(true);
    }

    private void Continue()
    {
        MainRoot.Instance.userConfig.ccRewardisReady = false;
        Time.timeScale = 1f;
        Preloader.Instance.LoadNewScene("CrazyCupMenu");
    }
}
