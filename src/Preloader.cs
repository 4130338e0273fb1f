using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Lives across scenes and loads the next one.
/// </summary>
public class Preloader : MonoBehaviour
{
    public static Preloader Instance;

    public Sprite lastSplashSprite;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadNewScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
