// The host program: does what the Unity player does for these scripts. It builds a scene, runs its
// frames and feeds it the commands read from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // Both cultures are invariant, so float.Parse and ToString("0.0") use '.' on any machine:
        // "0.5" parses as 0.5, and 1.5 prints as "1.5" rather than "1,5".
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The first word must be a scene name from Scenes.Names. Anything else prints the usage
        // line and exits with code 2.
        if (args.Length == 0 || !Scenes.Names.Contains(args[0]))
        {
            Console.Error.WriteLine("usage: Example <" + string.Join("|", Scenes.Names) + "> [--data DIR] [--seed N] [--pref key=value]... [--language NAME] [--onehanded]");
            return 2;
        }
        // Without --data, the save directory is "data" under the current directory. --data
        // replaces it with the full form of the given path.
        string data = Path.Combine(Directory.GetCurrentDirectory(), "data");
        int? seed = null;
        string language = null;
        bool onehanded = false;
        var prefs = new Dictionary<string, int>();
        // Every option except --onehanded takes the next word as its value, and the i++ after the
        // switch skips over that value. --onehanded uses continue, so it skips the increment and
        // consumes only itself.
        for (int i = 1; i < args.Length; i++)
        {
            // value is null when the option is the last word. The parse or split that follows then
            // throws, and nothing in Main catches it.
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (args[i])
            {
                case "--data":
                    data = Path.GetFullPath(value);
                    break;
                case "--seed":
                    seed = int.Parse(value);
                    break;
                case "--pref":
                    // "--pref sound=1" sets prefs["sound"] = 1. A later --pref with the same key
                    // overwrites the earlier value, and only the part between the first and second
                    // '=' is parsed.
                    string[] pair = value.Split('=');
                    prefs[pair[0]] = int.Parse(pair[1]);
                    break;
                case "--language":
                    language = value;
                    break;
                case "--onehanded":
                    onehanded = true;
                    continue;
                default:
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
            i++;
        }

        // Startup builds the world and the kept objects before the scene is built. One frame then
        // runs, so the first state line shows the scene as it stands after activation, before any
        // command.
        Scenes.Startup(data, seed, prefs, language, onehanded);
        Scenes.Build(args[0]);
        Host.Frame();
        Console.WriteLine(State());

        string line;
        // Each line is one command. Blank lines and lines starting with '#' are skipped. A failing
        // command prints "error: …" instead of a state line, and reading goes on.
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            try
            {
                // RemoveEmptyEntries lets repeated spaces pass, as in "wait  2". Run has already
                // sent OnApplicationQuit before returning false, so quitting here does not send it
                // a second time.
                if (!Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
                {
                    return 0;
                }
                Console.WriteLine(State());
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        // Reaching the end of input sends the same quit message as the quit command.
        Host.SendToAll("OnApplicationQuit");
        return 0;
    }

    // Runs one command; false for quit.
    public static bool Run(string[] words)
    {
        // words always has at least one entry, because the line was trimmed and checked to be
        // non-empty. A missing argument throws IndexOutOfRangeException, which Main reports as an
        // error.
        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(words[1]));
                break;
            case "click":
                Click(words[1]);
                break;
            case "key":
                if (words[1] != "escape")
                {
                    throw new ArgumentException("only the escape key is known");
                }
                Host.QueueKey(KeyCode.Escape);
                Host.Frame();
                break;
            case "touch":
                // "touch x y dy" queues one Moved touch at screen point (x, y) with delta (0, dy),
                // then runs a frame.
                Host.QueueTouch(new Vector2(float.Parse(words[1]), float.Parse(words[2])), new Vector2(0, float.Parse(words[3])), TouchPhase.Moved);
                Host.Frame();
                break;
            case "ball":
                // "ball x y vx vy" places the ball and sets its velocity directly. No frame runs
                // here, so the next wait shows the motion.
                BallController ball = Find<BallController>();
                ball.transform.position = new Vector3(float.Parse(words[1]), float.Parse(words[2]));
                ball.Velocity(new Vector2(float.Parse(words[3]), float.Parse(words[4])));
                break;
            case "drag":
                WCPlayOffScroll scroll = Find<WCPlayOffScroll>();
                // "drag dx" fakes a horizontal swipe of dx pixels: both events press at the screen
                // centre, and the end event is shifted by dx.
                var press = new Vector2(Screen.width / 2f, Screen.height / 2f);
                scroll.OnBeginDrag(new PointerEventData { pressPosition = press, position = press });
                scroll.OnEndDrag(new PointerEventData { pressPosition = press, position = press + new Vector2(float.Parse(words[1]), 0) });
                break;
            case "moveto":
                Find<WCPlayOffScroll>().MoveTo(int.Parse(words[1]));
                break;
            case "focus":
                // "focus on" sends focus true and pause false; "off" sends the reverse. Any other
                // word throws from inside the conditional expression.
                bool on = words[1] == "on" ? true : words[1] == "off" ? false : throw new ArgumentException("focus on|off");
                Host.SendToAll("OnApplicationFocus", on);
                Host.SendToAll("OnApplicationPause", !on);
                break;
            case "adload":
                GoogleMobileAdsDemoScript.Instance.LoadRewardedVideo();
                break;
            case "load":
                // The name is checked before Build. Build also rejects unknown names, but only
                // after LoadScene and FlushDestroys have already torn down the current scene.
                if (!Scenes.Names.Contains(words[1]))
                {
                    throw new ArgumentException("unknown scene " + words[1]);
                }
                Scenes.Build(words[1]);
                Host.Frame();
                break;
            case "print":
                // "print" does nothing, because Main prints the state after every command that
                // succeeds.
                break;
            case "quit":
                Host.SendToAll("OnApplicationQuit");
                return false;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        return true;
    }

    // Clicks the shown button that a scene panel or popup holds in the field of that name.
    public static void Click(string field)
    {
        // hidden records that some panel had the button but it was inactive. That choice picks "is
        // not shown" over "no button" in the exception.
        bool hidden = false;
        // Popups are included. The first panel in Panels order with an active Button in that field
        // wins, and its click is followed by one frame.
        foreach (MonoBehaviour panel in Panels(true))
        {
            FieldInfo f = Scenes.Fields(panel).FirstOrDefault(x => x.Name == field && x.FieldType == typeof(Button));
            var button = f == null ? null : (Button)f.GetValue(panel);
            if (button != null && button.gameObject.activeInHierarchy)
            {
                button.onClick.Invoke();
                Host.Frame();
                return;
            }
            hidden |= button != null;
        }
        throw hidden ? new InvalidOperationException(field + " is not shown") : new ArgumentException("no button " + field);
    }

    public static T Find<T>() where T : Component
    {
        // This returns the first T found across Host.Objects in their order. If no object has one,
        // it throws instead of returning null.
        T found = Host.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        if (found == null)
        {
            throw new InvalidOperationException("no " + typeof(T).Name + " in this scene");
        }
        return found;
    }

    // The scene's panels, with the popups and the reward panel when asked for.
    private static IEnumerable<MonoBehaviour> Panels(bool popups = false)
    {
        // Each object may add several of these component types, and the absent ones come back null
        // and are filtered out. Popups and the reward panel are included only for clicks, not for
        // State.
        return Host.Objects.SelectMany(o => new MonoBehaviour[] { o.GetComponent<CCManager>(), o.GetComponent<WCManager>(),
            o.GetComponent<WCMainPanel>(), o.GetComponent<SettingsUI>(), o.GetComponent<WCPlayOffScroll>(),
            popups ? o.GetComponent<PopUpUI>() : null, popups ? o.GetComponent<CCRewardPanel>() : null }).Where(m => m != null).ToList();
    }

    // One line: the scene asked for, the time scale, the panels' shown texts and panels, the save's
    // progress, the bots and the ball.
    public static string State()
    {
        // texts gets name="value" for visible non-empty texts and for visible popups' "text"
        // field. shown gets the names of active GameObject fields.
        var texts = new List<string>();
        var shown = new List<string>();
        foreach (MonoBehaviour panel in Panels())
        {
            // Only public or [SerializeField] fields are read, so other private references never
            // show up in the line.
            foreach (FieldInfo f in Scenes.Fields(panel).Where(x => x.IsPublic || x.GetCustomAttribute<SerializeField>() != null))
            {
                object value = f.GetValue(panel);
                if (value is TextMeshProUGUI text && text.gameObject.activeInHierarchy && !string.IsNullOrEmpty(text.text))
                {
                    texts.Add(f.Name + "=\"" + text.text + "\"");
                }
                else if (value is PopUpUI popUp && popUp.gameObject.activeInHierarchy)
                {
                    texts.Add(f.Name + "=\"" + Scenes.Get<TextMeshProUGUI>(popUp, "text").text + "\"");
                }
                else if (value is GameObject go && go.activeInHierarchy && go != panel.gameObject)
                {
                    shown.Add(f.Name);
                }
            }
            if (panel is WCPlayOffScroll scroll)
            {
                // The play-off table adds its horizontal scroll position with two decimals, such
                // as position=0.25.
                texts.Add("position=" + Scenes.Get<ScrollRect>(scroll, "scroll").horizontalNormalizedPosition.ToString("0.00"));
            }
        }
        // A null LoadedScene prints as "-".
        string line = "[" + (Host.LoadedScene ?? "-") + "] timeScale=" + Time.timeScale + " | " + string.Join(" ", texts) + " | shown: " + string.Join(",", shown);
        if (MainRoot.Instance != null)
        {
            UserConfig config = MainRoot.Instance.userConfig;
            line += " | coins=" + config.softCurrency + " levelStage=" + config.levelStage + " wcStage=" + config.wcStage;
        }
        // This part appears only in a scene with a NewCameraController, the endless one. It gives
        // the camera's y and each field part's sprite name@y, in list order.
        NewCameraController follow = Host.Objects.Select(o => o.GetComponent<NewCameraController>()).FirstOrDefault(c => c != null);
        if (follow != null)
        {
            line += " | camera y=" + follow.transform.position.y.ToString("0.0") + " parts: " + string.Join(" ",
                Scenes.Get<List<Transform>>(follow, "fieldParts").Select(p => p.GetComponent<SpriteRenderer>().sprite.name + "@" + p.position.y.ToString("0.0")));
        }
        PlayerTeamController team = Host.Objects.Select(o => o.GetComponent<PlayerTeamController>()).FirstOrDefault(c => c != null);
        if (team != null)
        {
            line += " | columns:";
            foreach (string side in new[] { "leftPoolParent", "rightPoolParent" })
            {
                // For each column, it lists the local y of every player whose own active flag is
                // set, sorted ascending. Inactive pooled players are left out.
                line += " [" + string.Join(" ", Scenes.Get<Transform>(team, side).Cast<Transform>().Where(c => c.gameObject.activeSelf)
                    .Select(c => c.localPosition.y).OrderBy(y => y).Select(y => y.ToString("0.0"))) + "]";
            }
        }
        if (GameManagers.instance != null)
        {
            // Null bot entries are skipped. The ball's position and velocity come from its
            // Rigidbody2D.
            line += " | bots: " + string.Join(" ", GameManagers.instance.listBots.Where(b => b != null).Select(b => b.name + Format(b.transform.position)));
            Rigidbody2D rb = GameManagers.instance.ball.GetComponent<Rigidbody2D>();
            line += " | ball " + Format(rb.transform.position) + " v" + Format(rb.velocity);
        }
        return line;
    }

    private static string Format(Vector2 v)
    {
        // Only x and y are printed, each with one decimal, for example "(1.5,-2.0)".
        return "(" + v.x.ToString("0.0") + "," + v.y.ToString("0.0") + ")";
    }
}
