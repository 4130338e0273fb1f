// The host's scenes: what the Unity player would load from the saved scenes and prefabs, built in
// code. Each object is built inactive, its fields set, then activated.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Lean.Localization;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Main and the load command accept only these names, and each one needs a case in Build's
    /// switch.
    /// </summary>
    public static readonly string[] Names = { "crazycup", "worldcup", "table", "endless" };

    // Texts that the scenes show from the start; every other text field starts hidden.
    private static readonly string[] Hud = { "softCurrency", "matchTimerText", "scoreGoalText", "txtSoftCurrency" };

    // A fresh world and the objects the preloader and menus leave behind: the save, the sprites,
    // the fonts and the endless field themes, and the menu's one-hand setting.
    public static void Startup(string dataDir, int? seed = null, Dictionary<string, int> prefs = null, string language = null, bool onehanded = false)
    {
        // The host world is reset first. The data and cache paths are then set before any object
        // is created, so anything that reads them while activating gets the given directory.
        Host.Reset();
        Application.persistentDataPath = dataDir;
        Application.temporaryCachePath = Path.Combine(dataDir, "cache");
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        foreach (var pref in prefs ?? new Dictionary<string, int>())
        {
            // Prefs are written before MainRoot activates, so they are already in place when it
            // starts.
            PlayerPrefs.SetInt(pref.Key, pref.Value);
        }
        if (language != null)
        {
            LeanLocalization.CurrentLanguage = language;
        }

        // MainRoot is activated before its onehanded flag is set. ServiceXML.Instance is read a
        // few lines below, so it must exist once MainRoot and Preloader are active.
        Activate(Make<MainRoot>("MainRoot"));
        MainRoot.Instance.onehanded = onehanded;
        Activate(Make<Preloader>("Preloader"));

        var sprites = Make<ServiceSprites>("ServiceSprites");
        List<string> teamIds = ServiceXML.Instance.teams.Select(t => t.id).ToList();
        List<string> crazyIds = ServiceXML.Instance.crazyTeams.Select(t => t.id).ToList();
        string[] flagNames = { "FlagGB", "FlagRussia", "FlagItaly", "FlagSpain", "FlagGermany", "FlagFrance", "FlagChina", "FlagPortugal" };
        // The flags list holds one blank sprite per team id, then one per crazy-team id, then one
        // for each of the eight named flags, in that order.
        Set(sprites, "flags", teamIds.Concat(crazyIds).Concat(flagNames).Select(Blank).ToList());
        Set(sprites, "teamColoredPreviews", teamIds.Select(Blank).ToList());
        Set(sprites, "crazyTeamColoredPreviews", crazyIds.Select(Blank).ToList());
        Activate(sprites);

        var fonts = Make<FontsManager>("FontsManager");
        Set(fonts, "fonts", new List<TMP_FontAsset> { new TMP_FontAsset("English"), new TMP_FontAsset("Chinese") });
        Activate(fonts);

        var themes = Make<NewEndlessCustomizeManager>("NewEndlessCustomizeManager");
        // Each distinct field id across all endless configs gets three blank sprites. An id "X"
        // gets "XBot", "X1" and "X2".
        Set(themes, "fieldSprites", ServiceXML.Instance.GetAllNEConfig().SelectMany(c => c.fields).Select(f => f.id).Distinct()
            .Select(id => new BotDefFieldSprites { id = id, botSprite = Blank(id + "Bot"), defaultSprite = Blank(id + "1"), defaultSprite2 = Blank(id + "2") }).ToList());
        Activate(themes);
        // These three objects are kept across loads. Build's LoadScene followed by FlushDestroys
        // removes what is not kept.
        foreach (Component kept in new Component[] { sprites, fonts, themes })
        {
            Object.DontDestroyOnLoad(kept);
        }
    }

    // Loads the scene as SceneManager would: what the preloader kept stays, the rest goes.
    public static void Build(string scene)
    {
        // The old scene is cleared before the new objects are made. An unknown name throws only
        // after that teardown, and LoadedScene is left unchanged.
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.FlushDestroys();
        switch (scene)
        {
            case "crazycup":
                CrazyCup();
                break;
            case "worldcup":
                WorldCup();
                break;
            case "table":
                Table();
                break;
            case "endless":
                Endless();
                break;
            default:
                throw new System.ArgumentException("unknown scene " + scene);
        }
        Host.LoadedScene = scene;
    }

    public static CCManager CrazyCup()
    {
        // The shared pitch comes first, so the cup's own objects are made into a world that
        // already has GameManagers, the ball and the gates.
        Field();
        var coins = Make<CoinsCCController>("CoinsCCController");
        // Prefabs are registered by path and stay inactive. Only the copies made from them become
        // live objects.
        var coin = Prefab("Prefabs/Coin", "Coin", go =>
        {
            go.AddComponent<SkeletonAnimation>();
            Trigger<CircleCollider2D>(go, 0.3f);
            go.AddComponent<CoinsBuff>();
        });
        Set(coins, "coinPrefab", coin);
        Activate(coins);

        var buffs = Make<BuffManager>("BuffManager");
        Set(buffs, "buffs", new List<GameObject>
        {
            Prefab("Prefabs/Buffs/Bomb", "Bomb", go => { Trigger<CircleCollider2D>(go, 0.3f); go.AddComponent<Bomb>(); }),
            Prefab("Prefabs/Buffs/SpeedUp", "SpeedUp", go => { Trigger<CircleCollider2D>(go, 0.3f); go.AddComponent<SpeedUpBuff>(); }),
            Prefab("Prefabs/Buffs/Freeze", "Freeze", go => { Trigger<CircleCollider2D>(go, 0.3f); go.AddComponent<FreezeBuff>(); })
        });
        Activate(buffs);

        var manager = Make<CCManager>("CCManager");
        manager.buffManager = buffs;
        Set(manager, "coinsContainer", Make<Transform>("Coins"));
        // The three fields and the three dynamic objects start hidden and are left for CCManager
        // to switch on.
        Set(manager, "fields", Enumerable.Range(0, 3).Select(i => Hidden("Field" + i)).ToList());
        Set(manager, "dynamicObject", Enumerable.Range(0, 3).Select(i => Hidden("DynamicObject" + i)).ToList());
        // Panel runs after the Set calls, so its Host.Fill sees these references as already set.
        Panel(manager);
        Activate(manager);
        // The coins container was made hidden, and nothing inside Panel activates it, so it is
        // switched on here after the manager.
        Activate(Get<Transform>(manager, "coinsContainer"));
        return manager;
    }

    public static WCManager WorldCup()
    {
        Field();
        var manager = Make<WCManager>("WCManager");
        Set(manager, "placesSprites", new[] { Blank("Place1"), Blank("Place2"), Blank("Place3") });
        Panel(manager);
        // playForCoins is moved under continueADS and then hidden, so it stays hidden even while
        // that parent is shown.
        Nest(manager, "playForCoins", "continueADS");
        Get<Button>(manager, "playForCoins").gameObject.SetActive(false);

        var settings = Make<SettingsUI>("SettingsUI");
        // settingsPanel is the settings object itself, which State leaves out of the shown list.
        Set(settings, "settingsPanel", settings.gameObject);
        // The settings panel shares the same flags list object that ServiceSprites holds, not a
        // copy.
        Set(settings, "flags", Get<List<Sprite>>(ServiceSprites.Instance, "flags"));
        Panel(settings);
        // The settings object is never activated here. It and the buttons adopted into it start
        // hidden until WCMainPanel shows it.
        Adopt(settings);

        var panel = Make<WCMainPanel>("WCMainPanel");
        Set(panel, "settingsPanel", settings.gameObject);
        Panel(panel);

        var title = Make<TextMeshProUGUI>("Title");
        title.text = "WORLD CUP";
        title.gameObject.AddComponent<SwitchFonts>();

        // Activation comes last, after every field is set, so the components' activation callbacks
        // see finished references.
        Activate(manager);
        Activate(panel);
        Activate(title);
        return manager;
    }

    public static WCPlayOffScroll Table()
    {
        var scroll = Make<WCPlayOffScroll>("WCPlayOffScroll");
        // The content holds five stage children. The ScrollRect sits on its own separate object.
        var content = new GameObject("Content").AddComponent<RectTransform>();
        for (int i = 0; i < 5; i++)
        {
            new GameObject("Stage" + i).transform.SetParent(content);
        }
        Set(scroll, "content", content);
        Set(scroll, "scroll", new GameObject("ScrollRect").AddComponent<ScrollRect>());
        Activate(scroll);
        return scroll;
    }

    public static NewCameraController Endless()
    {
        // The game mode is set before GameManagers activates.
        MainRoot.Instance.gameMode = GAMEMODE.NEWENDLESS;
        var managers = Make<GameManagers>("GameManagers");
        managers.isScrollPlayerController = true;
        Camera cam = MainCamera();
        managers.cam = cam;
        managers.ball = Ball();
        // Ball builds a kinematic body. Here it is switched to dynamic so set velocities move it.
        managers.ball.GetComponent<Rigidbody2D>().isKinematic = false;
        Activate(managers);
        Activate(managers.ball);

        // The follower is added while the camera is still inactive. Its fields are set before
        // Activate(cam) wakes it.
        var follow = cam.gameObject.AddComponent<NewCameraController>();
        Set(follow, "gatePlayer", Gate("GatePlayer", -8.7f));
        // The four parts end at 42.66, where NewCameraController starts moving them up one part
        // height (9.48) at a time; the bottom part sits right below them.
        Set(follow, "botFieldPart", Part("BotFieldPart", 4.74f));
        // The parts sit at y = 14.22, 23.70, 33.18 and 42.66. The copies start at the same
        // heights.
        Set(follow, "fieldParts", Enumerable.Range(0, 4).Select(i => Part("FieldPart" + i, 14.22f + i * 9.48f)).ToList());
        Set(follow, "fieldPartsCopy", Enumerable.Range(0, 4).Select(i => Part("FieldPartCopy" + i, 14.22f + i * 9.48f)).ToList());
        Set(follow, "fieldCenter", new GameObject("FieldCenter"));
        Activate(cam);

        PlayerColumns();
        // Two zombies start at y = 12, one at x = -2 and one at x = 2.
        Zombie("ZombieStandart", EnemyMoveZombie.Type.standart, -2f);
        Zombie("ZombieStrong", EnemyMoveZombie.Type.strong, 2f);
        return follow;
    }

    // The pitch both cups play on: camera, shared state, ball, gates, walls, keepers, the kick-off
    // bot, the player's columns and the enemy bot prefabs.
    private static void Field()
    {
        var managers = Make<GameManagers>("GameManagers");
        managers.cam = MainCamera();
        managers.ball = Ball();
        managers.dynamicObjectContainer = new GameObject("DynamicObjects").transform;
        // The points below are built from (x, y) pairs. The first list gives seven points, (-3,6),
        // (3,6), (0,4) and so on; the hard list gives seven and the very hard list eight.
        managers.lastPassEnemyBot = new Vector2(4, -6);
        managers.listPoints = Points("Point", new[] { -3f, 6, 3, 6, 0, 4, -3, 2, 3, 2, -3, -2, 3, -2 });
        managers.listPointsHard = Points("PointHard", new[] { -3f, 6, 3, 6, 0, 4, -3, 2, 3, 2, -3, -3, 3, -3 });
        managers.listPointsVeryHard = Points("PointVeryHard", new[] { -3f, 6, 0, 6, 3, 6, -3, 3, 3, 3, 0, 2, -3, -2, 3, -2 });
        // The managers, camera and ball are activated together, before the gates and keepers that
        // come after them.
        Activate(managers);
        Activate(managers.cam);
        Activate(managers.ball);

        // Each gate's tag equals its name. BallController scores on the tags "GateEnemy" and
        // "GatePlayer".
        Activate(Gate("GateEnemy", 8.7f));
        Activate(Gate("GatePlayer", -8.7f));
        // The walls stand at x = ±4.5, each 1 × 20, and carry mirrored angles (7,7) and (-7,7).
        Wall("WallLeft", -4.5f, new Vector2(7, 7));
        Wall("WallRight", 4.5f, new Vector2(-7, 7));
        var top = Make<TopWallController>("TopWall", new Vector3(0, 9.6f));
        Trigger<BoxCollider2D>(top.gameObject, 0).size = new Vector2(10, 1);
        Activate(top);

        // The enemy keeper stands at y = 7.5 and passes toward y = -8. The player's keeper stands
        // at -7.5 and passes toward 8.
        Keeper("GoalkeeperEnemy", GoalkeeperBot.TypeGoalkeeper.ENEMY, 7.5f, -8);
        Keeper("GoalkeeperPlayer", GoalkeeperBot.TypeGoalkeeper.PLAYER, -7.5f, 8);
        var kickOff = Make<EnemyStartPassBot>("KickOffBot", new Vector3(0, 1));
        kickOff.gameObject.AddComponent<SkeletonAnimation>();
        kickOff.gameObject.AddComponent<MeshRenderer>();
        Activate(kickOff);

        PlayerColumns();
        // Bot types "1" and "20" are idle, and type "2" walks between route points.
        BotPrefab("1", false);
        BotPrefab("2", true);
        BotPrefab("20", false);
    }

    private static void BotPrefab(string id, bool walking)
    {
        Prefab("Prefabs/Enemy/EnemyBotType" + id, "EnemyBotType" + id, root =>
        {
            var bot = new GameObject("Bot");
            bot.transform.SetParent(root.transform, false);
            bot.layer = 10;
            bot.AddComponent<SkeletonAnimation>();
            bot.AddComponent<MeshRenderer>();
            Trigger<CircleCollider2D>(bot, 0.5f);
            var leg = new GameObject("PointLeg").transform;
            leg.SetParent(bot.transform, false);
            // The leg point sits 0.3 right of and 0.4 below the bot. The coin point sits 1.2 below
            // the prefab root.
            leg.localPosition = new Vector3(0.3f, -0.4f);
            var coinPoint = new GameObject("CoinPoint").transform;
            coinPoint.SetParent(root.transform, false);
            coinPoint.localPosition = new Vector3(0, -1.2f);
            if (walking)
            {
                var move = bot.AddComponent<EnemyMoveBot>();
                Set(move, "pointLeg", leg);
                var moving = new GameObject("MovingPoint").transform;
                moving.SetParent(root.transform, false);
                Set(move, "movingPoint", moving);
                var points = new List<Transform>();
                // The walking bot gets two route points at x = -1.5 and x = 1.5, relative to the
                // root.
                foreach (float x in new[] { -1.5f, 1.5f })
                {
                    var point = new GameObject("RoutePoint").transform;
                    point.SetParent(root.transform, false);
                    point.localPosition = new Vector3(x, 0);
                    points.Add(point);
                }
                Set(move, "points", points);
            }
            else
            {
                Set(bot.AddComponent<EnemyIdleBot>(), "pointLeg", leg);
            }
        });
    }

    private static void PlayerColumns()
    {
        var team = Make<PlayerTeamController>("PlayerTeam");
        foreach (string side in new[] { "Left", "Right" })
        {
            var column = new GameObject(side + "Column").transform;
            column.SetParent(team.transform, false);
            // The columns sit at x = -1.5 and x = 1.5, each holding six players.
            column.localPosition = new Vector3(side == "Left" ? -1.5f : 1.5f, 0);
            for (int i = 0; i < 6; i++)
            {
                var player = new GameObject("Player" + side + i);
                // The players stay inactive when the team activates. They carry the "Player" tag
                // that BallController bounces off, and State lists only active ones.
                player.SetActive(false);
                player.tag = "Player";
                player.transform.SetParent(column, false);
                player.AddComponent<SkeletonAnimation>();
                Trigger<CircleCollider2D>(player, 0.5f);
                player.AddComponent<PlayerController>();
            }
            Set(team, side == "Left" ? "leftPoolParent" : "rightPoolParent", column);
        }
        Activate(team);
    }

    private static void Zombie(string name, EnemyMoveZombie.Type type, float x)
    {
        var zombie = Make<EnemyMoveZombie>(name, new Vector3(x, 12));
        zombie.type = type;
        Trigger<BoxCollider2D>(zombie.gameObject, 0);
        Activate(zombie);
    }

    private static Camera MainCamera()
    {
        // The camera is at z = -10 with orthographic size 8.
        var cam = Make<Camera>("Main Camera", new Vector3(0, 0, -10));
        cam.tag = "MainCamera";
        cam.orthographicSize = 8;
        return cam;
    }

    private static BallController Ball()
    {
        var ball = Make<BallController>("Ball");
        ball.tag = "Ball";
        // The body starts kinematic. Endless switches it to dynamic after Ball returns.
        ball.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        Trigger<CircleCollider2D>(ball.gameObject, 0.3f);
        // Glow is a hidden child that BallController's StartAnimation and StopAnimation switch on
        // and off.
        var glow = Hidden("Glow");
        glow.transform.SetParent(ball.transform, false);
        Set(ball, "glow", glow);
        return ball;
    }

    private static Transform Gate(string name, float y)
    {
        var gate = Make<Transform>(name, new Vector3(0, y));
        gate.tag = name;
        Trigger<BoxCollider2D>(gate.gameObject, 0).size = new Vector2(4, 0.6f);
        Activate(gate);
        return gate;
    }

    private static void Wall(string name, float x, Vector2 angle)
    {
        var wall = Make<WallController>(name, new Vector3(x, 0));
        Trigger<BoxCollider2D>(wall.gameObject, 0).size = new Vector2(1, 20);
        Set(wall, "angle", angle);
        Activate(wall);
    }

    private static void Keeper(string name, GoalkeeperBot.TypeGoalkeeper type, float y, float passY)
    {
        var keeper = Make<GoalkeeperBot>(name, new Vector3(0, y));
        keeper.type = type;
        keeper.directionPass = new Vector2(0, passY);
        keeper.gameObject.AddComponent<SkeletonAnimation>();
        Trigger<CircleCollider2D>(keeper.gameObject, 0.5f);
        Activate(keeper);
    }

    private static Transform Part(string name, float y)
    {
        var part = Make<SpriteRenderer>(name, new Vector3(0, y));
        Activate(part);
        return part.transform;
    }

    private static List<Transform> Points(string name, float[] xy)
    {
        var points = new List<Transform>();
        // The point count is xy.Length / 2, so an odd-length array drops its last value.
        for (int i = 0; i < xy.Length / 2; i++)
        {
            points.Add(new GameObject(name + i).transform);
            points[i].position = new Vector3(xy[2 * i], xy[2 * i + 1]);
        }
        return points;
    }

    // The references nobody else sets get blank objects; texts outside the HUD start hidden, as do
    // the popups, and the buttons sit in the panels that show them.
    private static void Panel(MonoBehaviour owner)
    {
        // The slider is added only when the owner's own type declares a non-public instance field
        // named timeSlider. It gets a maximum of 10.
        if (owner.GetType().GetField("timeSlider", BindingFlags.Instance | BindingFlags.NonPublic) != null)
        {
            var slider = new GameObject("timeSlider").AddComponent<Slider>();
            slider.maxValue = 10;
            Set(owner, "timeSlider", slider);
        }
        // Fill runs after the owner's references have been set.
        Host.Fill(owner);
        foreach (FieldInfo f in Fields(owner))
        {
            object value = f.GetValue(owner);
            if (value is TextMeshProUGUI text && !Hud.Contains(f.Name))
            {
                text.gameObject.SetActive(false);
            }
            else if (value is PopUpUI || value is WCWinAnimation || value is CCWinAnimation || value is CCRewardPanel)
            {
                Host.Fill((Component)value);
                Adopt((Component)value);
                ((Component)value).gameObject.SetActive(false);
                if (value is PopUpUI)
                {
                    // A panel's popup sits inside the panel, so it hides with it.
                    ((Component)value).transform.SetParent(owner.transform, false);
                }
            }
        }
        // Each Nest call does something only when the owner has both fields. The parent field must
        // hold a GameObject.
        Nest(owner, "playADS", "continueADS");
        Nest(owner, "adLoading", "continueADS");
        Nest(owner, "backMenu", "buttons");
        Nest(owner, "replayBtn", "buttons");
        Nest(owner, "shareBtn", "sharePopup");
        Nest(owner, "resumeBtn", "pausePopup");
        Nest(owner, "backBtnPause", "pausePopup");
    }

    // The owner's buttons sit in it, so they are shown only while it is.
    private static void Adopt(Component owner)
    {
        foreach (FieldInfo f in Fields(owner).Where(x => x.FieldType == typeof(Button)))
        {
            // Every Button field's object is moved under the owner, keeping its local transform
            // values.
            Get<Button>(owner, f.Name).transform.SetParent(owner.transform, false);
        }
    }

    private static void Nest(object owner, string child, string parent)
    {
        FieldInfo c = Field(owner, child);
        FieldInfo p = Field(owner, parent);
        if (c != null && p != null)
        {
            object value = c.GetValue(owner);
            // The child field may hold either a GameObject or a component; both are reduced to a
            // Transform.
            Transform t = value is GameObject go ? go.transform : ((Component)value).transform;
            t.SetParent(((GameObject)p.GetValue(owner)).transform, false);
        }
    }

    private static GameObject Prefab(string path, string name, System.Action<GameObject> build)
    {
        // The prefab object is hidden before build runs and is never activated here.
        var go = Hidden(name);
        build(go);
        Host.RegisterPrefab(path, go);
        return go;
    }

    private static T Trigger<T>(GameObject go, float radius) where T : Collider2D
    {
        var collider = go.AddComponent<T>();
        collider.isTrigger = true;
        // Only circles take the radius. For box colliders the value is ignored, and callers set
        // the size on the returned collider.
        if (collider is CircleCollider2D circle)
        {
            circle.radius = radius;
        }
        return collider;
    }

    private static Sprite Blank(string name)
    {
        // The sprite uses a 1×1 texture, a centre pivot and 100 pixels per unit.
        var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    private static GameObject Hidden(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static T Make<T>(string name, Vector3 position = default(Vector3)) where T : Component
    {
        var go = Hidden(name);
        go.transform.position = position;
        // Every GameObject already has a Transform, so asking for one returns it instead of adding
        // a second.
        return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
    }

    public static void Activate(Component c)
    {
        c.gameObject.SetActive(true);
    }

    public static IEnumerable<FieldInfo> Fields(object owner)
    {
        // The walk goes from the runtime type up to MonoBehaviour, excluding MonoBehaviour itself.
        // DeclaredOnly yields each field once, derived types first, so a same-named field in a
        // subclass is found before one in its base.
        for (System.Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                yield return f;
            }
        }
    }

    private static FieldInfo Field(object owner, string name)
    {
        return Fields(owner).FirstOrDefault(f => f.Name == name);
    }

    public static void Set(object owner, string field, object value)
    {
        // An unknown field name makes Field return null, and this call then throws.
        Field(owner, field).SetValue(owner, value);
    }

    public static T Get<T>(object owner, string field)
    {
        return (T)Field(owner, field).GetValue(owner);
    }
}
