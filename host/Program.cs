// The start: what the Unity player and the scene files would do. It builds the persistent "Application" object
// and the "Game" scene, with blank placeholders for art and sound, then runs frames of 1/60 s of game time and
// reads one command a line. Tests build their world through the same builders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every step reaches the game through its singletons and through reflection on private field
/// names, so renaming a field in a game class breaks this host only at run time.
/// </summary>
public static class Program
{
    // UIGame's panels, each with the name the status line gives it.
    private static readonly string[] _kPanels = { "_mainMenuPanel", "menu", "_gamePanel", "game", "_gameOverPanel", "game over" };
    /// <summary>
    /// BuildGameScene makes one difficulty level per name, so this table sets both the count of
    /// levels, five, and the achievement text each one shows.
    /// </summary>
    private static readonly string[] _kAchievementNames = { "Starter", "Sorter", "Portal Keeper", "Colour Master", "Insane" };

    /// <summary>
    /// The first second of frames lets the Start methods, the configuration load and the scene's
    /// first panel settle before the opening status line. After that each input line gives one
    /// command and one status line, until input ends or a quit is requested.
    /// </summary>
    public static void Main()
    {
        Launch();
        Wait(1f);
        Console.WriteLine(Status());

        string line;
        while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line.Trim().ToLowerInvariant());
            Console.WriteLine(Status());
        }
    }

    // A launch of the app: the persistent object, then the game scene that it opens with.
    public static void Launch()
    {
        Player.Launch();
        BuildApplication();
        SceneManager.Register("Game", BuildGameScene);
        SceneManager.LoadScene("Game");
    }

    public static void Run(string command)
    {
        // RemoveEmptyEntries drops repeated spaces, so a blank or all-space line has no words and
        // falls to the empty case, one second of waiting.
        string[] words = command.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float seconds;
        switch ((words.Length == 0) ? "" : words[0])
        {
            case "": Wait(1f); break;
            // A quarter and three quarters of the width land in the left and right halves; on a
            // screen 800 pixels wide that is x 200 or 600.
            case "l": case "left": Tap(0.25f); break;
            case "r": case "right": Tap(0.75f); break;
            case "play": PressPlay(GameManager.GameMode.Normal); break;
            case "insane": PressPlay(GameManager.GameMode.Insane); break;
            // One frame is stepped after the key press so the game can react to Escape before the
            // status line is printed.
            case "back": Input.PressKey(KeyCode.Escape); Player.Step(); break;
            case "wait":
                // A missing or unparsable number waits nothing; the invariant culture reads "1.5"
                // as one and a half seconds on any system locale.
                if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
                break;
            default: Console.WriteLine("commands: l (left), r (right), play, insane, back, wait S, an empty line (1 s)"); break;
        }
    }

    public static void Wait(float seconds)
    {
        // Frames are the seconds times 60, rounded: 0.25 s gives 15 frames, 0.004 s gives 0
        // because 0.24 rounds down, and a negative time gives none, since the count starts below
        // one.
        for (int frame = Mathf.RoundToInt(seconds * 60f); frame > 0 && !Application.isQuitRequested; frame--)
        {
            Player.Step();
        }
    }

    // A touch at that share of the screen's width, then a quarter of a second.
    private static void Tap(float x)
    {
        EasyTouch.Touch(new Vector2(x * Screen.width, 0.5f * Screen.height));
        Wait(0.25f);
    }

    // The play button of the panel shown, in that mode, then two seconds: the load and the portals.
    private static void PressPlay(GameManager.GameMode mode)
    {
        // On the game panel, or with no panel shown, the press is refused before the mode is set
        // or any load starts.
        if (Panel() != "menu" && Panel() != "game over")
        {
            Console.WriteLine("no play button on this panel");
            return;
        }
        UIGame.Instance.OnPlayButtonPressed((int)mode);
        Wait(2f);
    }

    // One line: the panel shown, score, level, the stacked cubes bottom first, each side's portals front first, and
    // the achievement while it shows.
    public static string Status()
    {
        UIGame ui = UIGame.Instance;
        string panel = Panel();
        // The game-over panel's number is read from _finalScoreText, the text ShowGameOver fills,
        // and not from the in-game score.
        string score = Get<Text>(ui, (panel == "game over") ? "_finalScoreText" : "_scoreText").text;
        // activeInHierarchy is used because the achievement object sits under the game panel, so
        // it counts as shown only while that panel is active as well.
        string achievement = Get<GameObject>(ui, "_achievementPanel").activeInHierarchy ? " | achievement: " + Get<Text>(ui, "_achievementText").text : "";
        return string.Format("[{0}] score {1} level {2} | cubes: {3} | left: {4} | right: {5}{6}", panel, score, GameManager.Instance.CurrentLevel,
            Colors<Cube>("_cubesList", cube => cube.CubeColor), Colors<Portal>("_portalsLeftList", portal => portal.PortalColor),
            Colors<Portal>("_portalsRightList", portal => portal.PortalColor), achievement);
    }

    private static string Panel()
    {
        // _kPanels holds pairs, field name then label, hence the step of two. The first active
        // panel in menu, game, game-over order wins, and none active gives "none".
        for (int i = 0; i < _kPanels.Length; i += 2)
        {
            if (Get<GameObject>(UIGame.Instance, _kPanels[i]).activeSelf) return _kPanels[i + 1];
        }
        return "none";
    }

    // The colours of the live objects in one of GameManager's lists.
    private static string Colors<T>(string list, Func<T, ColorAssetManager.ColorType> color) where T : UnityEngine.Object
    {
        List<string> colors = new List<string>();
        // A null list gives an empty string; item != null uses UnityEngine.Object's comparison, so
        // destroyed objects still held in the list are left out.
        foreach (T item in Get<List<T>>(GameManager.Instance, list) ?? new List<T>())
        {
            if (item != null) colors.Add(color(item).ToString());
        }
        return string.Join(" ", colors);
    }

    public static T Get<T>(object target, string field)
    {
        // A field name that is not found makes Field return null and this call throw; a field of
        // another type makes the cast throw.
        return (T)Field(target, field).GetValue(target);
    }

    private static FieldInfo Field(object target, string name)
    {
        // GetField with these flags sees the object's own fields and inherited non-private ones,
        // but not private fields declared in a base class.
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }

    // Sets serialized fields, private too, by name and value pairs, as the engine's loader does from a scene file.
    private static void Set(object target, params object[] fieldsAndValues)
    {
        // The array must alternate name and value, so it needs an even length, and each value must
        // be assignable to its field.
        for (int i = 0; i < fieldsAndValues.Length; i += 2)
        {
            Field(target, (string)fieldsAndValues[i]).SetValue(target, fieldsAndValues[i + 1]);
        }
    }

    private static void BuildApplication()
    {
        // ApplicationManager's Awake marks this object DontDestroyOnLoad, so these managers
        // outlive each reload of the "Game" scene.
        GameObject app = new GameObject("Application");
        app.AddComponent<ApplicationManager>();
        app.AddComponent<AdManager>();
        app.AddComponent<DataLoader>();
        app.AddComponent<LoaderManager>();
        // Only one effect source is given, so AudioManager.Play accepts channel 0 alone; any
        // higher channel is out of range.
        Set(app.AddComponent<AudioManager>(), "_musicSource", app.AddComponent<AudioSource>(), "_sfxSources", new[] { app.AddComponent<AudioSource>() },
            "_menuMusic", Clip("MenuMusic"), "_gameMusic", Clip("GameMusic"));
        app.AddComponent<ReplayManager>();
        Set(app.AddComponent<IAPManager>(), "_productIDs", new[] { "remove_ads" });
        Set(app.AddComponent<UILoadingTransition>(), "_curtain", Child(app, "Curtain", false));
    }

    private static void BuildGameScene()
    {
        List<ColorAssetManager.ColorAssets> colors = new List<ColorAssetManager.ColorAssets>();
        for (int i = 0; i < 10; i++)
        {
            // Colour type i gets red i/10 and green 1 − i/10, so type 3 is (0.3, 0.7, 0.5).
            colors.Add(new ColorAssetManager.ColorAssets { colorType = (ColorAssetManager.ColorType)i, color = new Color(i / 10f, 1f - i / 10f, 0.5f) });
        }
        ColorAssetManager colorAssets = new GameObject("ColorAssetManager").AddComponent<ColorAssetManager>();
        colorAssets._availableColorsList = new List<ColorAssetManager.ColorType>();
        Set(colorAssets, "_colorAssetsList", colors);

        Set(new GameObject("PoolManager").AddComponent<PoolManager>(), "_cubePrefab", CubePrefab(), "_portalPrefab", PortalPrefab());

        List<LevelConfigurator.DifficultyLevelData> levels = new List<LevelConfigurator.DifficultyLevelData>();
        for (int i = 0; i < _kAchievementNames.Length; i++)
        {
            // Goals rise by five from 10, so levels 0 to 4 need 10, 15, 20, 25 and 30; level 4's
            // background blue is 0.8 and its score green 0.2.
            levels.Add(new LevelConfigurator.DifficultyLevelData
            {
                goalToNextLevel = 10 + 5 * i,
                achievementName = _kAchievementNames[i],
                achievementIcon = new Sprite { name = _kAchievementNames[i] },
                backgroundColor = new Color(0.1f, 0.1f, 0.2f * i),
                scoreColor = new Color(1f, 1f - 0.2f * i, 1f),
                dashedLineColor = new Color(0.2f * i, 1f, 1f)
            });
        }
        LevelConfigurator configurator = new LevelConfigurator();
        Set(configurator, "_configurationList", levels);

        // Front points sit nearer the centre (±1.5) than back ones (±2.7). All portal points and
        // the cube's ground point share y −3.5, and the cube spawns above at y 6.
        Set(new GameObject("GameManager").AddComponent<GameManager>(),
            "_cubeSpawnPoint", Point("CubeSpawnPoint", 0f, 6f), "_cubeGroundPoint", Point("CubeGroundPoint", 0f, -3.5f),
            "_portalLeftSpawnPoint", Point("PortalLeftSpawnPoint", -5f, -3.5f), "_portalRightSpawnPoint", Point("PortalRightSpawnPoint", 5f, -3.5f),
            "_portalLeftPositions", new[] { Point("PortalLeftFront", -1.5f, -3.5f), Point("PortalLeftBack", -2.7f, -3.5f) },
            "_portalRightPositions", new[] { Point("PortalRightFront", 1.5f, -3.5f), Point("PortalRightBack", 2.7f, -3.5f) },
            "_cubeShadow", new GameObject("CubeShadow"), "_configurator", configurator);

        GameObject ui = new GameObject("UI");
        GameObject gamePanel = Child(ui, "GamePanel", true);
        GameObject achievement = Child(gamePanel, "Achievement", false);
        GameObject dashedLine = Child(ui, "DashedLine", true);
        // The same Text goes to UIGame, which writes its number, and to UIPaint, which sets its
        // colour.
        Text score = Child(gamePanel, "Score", true).AddComponent<Text>();
        Set(ui.AddComponent<UIGame>(), "_mainMenuPanel", Child(ui, "MainMenuPanel", true), "_gamePanel", gamePanel,
            "_gameOverPanel", Child(ui, "GameOverPanel", true), "_scoreText", score, "_achievementPanel", achievement,
            "_finalScoreText", Child(ui, "FinalScore", true).AddComponent<Text>(), "_achievementText", achievement.AddComponent<Text>(),
            "_achievementIcon", achievement.AddComponent<Image>(), "_dashedLine", dashedLine);
        Set(ui.AddComponent<UIPaint>(), "_background", Child(ui, "Background", true).AddComponent<SpriteRenderer>(), "_scoreText", score,
            "_dashedLine", dashedLine.AddComponent<SpriteRenderer>());

        GameObject tutorial = new GameObject("Tutorial");
        Set(tutorial.AddComponent<Tutorial>(), "_tapLeft", Child(tutorial, "TapLeft", true), "_tapRight", Child(tutorial, "TapRight", true));
    }

    private static Cube CubePrefab()
    {
        GameObject go = new GameObject("Cube");
        go.AddComponent<SpriteRenderer>();
        Cube cube = go.AddComponent<Cube>();
        Set(cube, "_cubeGroundSFX", Clip("CubeGround"), "_shakeSFX", Clip("Shake"), "_explodeSFX", Clip("Explode"),
            "_cubeExplosionFXPrefab", new GameObject("CubeExplosion").AddComponent<ParticleSystem>(),
            "_trails", Child(go, "Trails", true).AddComponent<TrailRenderer>());
        return cube;
    }

    private static Portal PortalPrefab()
    {
        GameObject go = new GameObject("Portal");
        Portal portal = go.AddComponent<Portal>();
        Set(portal, "_backRenderer", Child(go, "Back", true).AddComponent<SpriteRenderer>(),
            "_coverRenderer", Child(go, "Cover", true).AddComponent<SpriteRenderer>(), "_shadow", Child(go, "Shadow", true));
        return portal;
    }

    private static GameObject Child(GameObject parent, string name, bool active)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return child;
    }

    private static Transform Point(string name, float x, float y)
    {
        Transform point = new GameObject(name).transform;
        point.position = new Vector3(x, y, 0f);
        return point;
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
