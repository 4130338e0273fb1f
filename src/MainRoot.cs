using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Lives across scenes and holds the saved game. userConfig.xml is read in Awake and written when
/// the app is paused or quits, so a match left in progress can be resumed.
/// </summary>
public class MainRoot : MonoBehaviour
{
    public static MainRoot Instance;

    public UserConfig userConfig;
    public GAMEMODE gameMode;
    public bool onehanded;

    private string ConfigPath
    {
        get { return Path.Combine(Application.persistentDataPath, "userConfig.xml"); }
    }

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (File.Exists(ConfigPath))
        {
            using (var reader = new StreamReader(ConfigPath))
            {
                userConfig = new XmlSerializer(typeof(UserConfig)).Deserialize(reader) as UserConfig;
            }
        }
        else
        {
            userConfig = new UserConfig();
        }
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            SaveUserConfig();
        }
    }

    private void OnApplicationQuit()
    {
        SaveUserConfig();
    }

    public void SaveUserConfig()
    {
        using (var writer = new StreamWriter(ConfigPath))
        {
            new XmlSerializer(typeof(UserConfig)).Serialize(writer, userConfig);
        }
    }
}
