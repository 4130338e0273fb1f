/*
 * The base class for the scene tests. It builds a save file in a private temp folder and starts
 * the host on it, and then drives frames while reading state from the singletons. The tests run
 * one at a time because they share the static host and the singletons. A save must be written
 * before Start, since Startup reads the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh world and a fresh data folder, and builds its scene the way the
// host program does. A script exception during the test fails it.
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own folder.
    /// </summary>
    protected readonly string data = Path.Combine(Path.GetTempPath(), "cup-tests", Guid.NewGuid().ToString("N"));

    protected static UserConfig Save
    {
        get { return MainRoot.Instance.userConfig; }
    }

    protected static BallController Ball
    {
        get { return GameManagers.instance.ball; }
    }

    protected static Rigidbody2D Body
    {
        get { return Ball.GetComponent<Rigidbody2D>(); }
    }

    protected static List<GameObject> Bots
    {
        get { return GameManagers.instance.listBots; }
    }

    protected void WriteSave(Action<UserConfig> edit)
    {
        // Fields that the edit leaves alone keep the defaults of a new UserConfig.
        var config = new UserConfig();
        edit(config);
        Directory.CreateDirectory(data);
        using (var writer = new StreamWriter(Path.Combine(data, "userConfig.xml")))
        {
            new XmlSerializer(typeof(UserConfig)).Serialize(writer, config);
        }
    }

    protected void Start(string scene, int seed = 1, string language = null, params (string, int)[] prefs)
    {
        // A key given twice in prefs makes ToDictionary throw.
        Scenes.Startup(data, seed, prefs.ToDictionary(p => p.Item1, p => p.Item2), language);
        Scenes.Build(scene);
        // One frame runs, so the built scene has updated once before the test reads it.
        Host.Frame();
    }

    protected static T Find<T>() where T : Component
    {
        return Program.Find<T>();
    }

    protected static string Text(object panel, string field)
    {
        var text = Scenes.Get<TextMeshProUGUI>(panel, field);
        // A hidden text yields null, so int.Parse on it fails the test instead of reading a stale
        // value.
        return text.gameObject.activeInHierarchy ? text.text : null;
    }

    protected static bool Shown(object panel, string field)
    {
        object value = Scenes.Get<object>(panel, field);
        // The field may hold a GameObject or a Component. Any other value fails the cast.
        return (value as GameObject ?? ((Component)value).gameObject).activeInHierarchy;
    }

    // The bytes of the one image handed to the share sheet.
    protected static byte[] SharedImage()
    {
        string shared = Assert.Single(NativeShare.Sent);
        // The path starts after the entry's first six characters and ends before " subject=". If
        // not exactly one image was shared, Assert.Single fails.
        return File.ReadAllBytes(shared.Substring(6, shared.IndexOf(" subject=") - 6));
    }

    protected static void Put(float x, float y, float vx = 0, float vy = 0)
    {
        Ball.transform.position = new Vector3(x, y);
        Body.velocity = new Vector2(vx, vy);
    }

    protected static void Wait(float seconds)
    {
        Host.Run(seconds);
    }

    // Runs frames until the condition holds; false after the time limit.
    protected static bool WaitFor(Func<bool> condition, float seconds)
    {
        // At 60 checks per second, 2 seconds gives 120 checks with a frame after each, plus one
        // final check.
        for (int i = 0; i < seconds * 60; i++)
        {
            if (condition())
            {
                return true;
            }
            Host.Frame();
        }
        return condition();
    }

    public void Dispose()
    {
        // The errors are copied and the folder is removed before the assert, so a failing test
        // still leaves the host reset and no folder behind.
        List<Exception> errors = Host.Errors.ToList();
        Host.Reset();
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
        Assert.Empty(errors);
    }
}
