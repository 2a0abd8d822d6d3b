// The start's part of the engine: builds in code the scene and the prefabs that the scripts look up,
// with the inspector values that they read, and turns the typed commands of README.md into touches,
// clicks and frames. show stands in for the screen.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Scene
{
    /// <summary>
    /// Builds a fresh scene, loads it and runs its first frame, so each Start has run.
    /// </summary>
    public static void Load()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Prefabs();

        GameObject ui = Node("UIRoot", null);
        ui.transform.localScale = new Vector3(2f / 1280, 2f / 1280, 2f / 1280);
        GameObject start = Node("StartWindow", ui);
        StartCtrl startCtrl = start.AddComponent<StartCtrl>();
        Node("Btn_1", start, 0, -200);
        Node("Btn_2", start, 0, -350);
        Node("Btn_3", start, 280, 560).AddComponent<UISprite>();
        Node("Grid", Node("Score", start, -40, 200)).AddComponent<UIGrid>().cellWidth = 40;

        GameObject game = Node("GameWindow", ui);
        GameCtrl gameCtrl = game.AddComponent<GameCtrl>();
        game.SetActive(false);
        startCtrl.gCtrl = gameCtrl;
        GameObject center = Node("CenterContainer", game);
        GameObject player = Node("Player", center);
        player.AddComponent<PlayerCtrl>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<SphereCollider>();
        Node("Ball", player).AddComponent<UISprite>();
        GameObject tw = Node("TW", player);
        tw.AddComponent<Renderer>();
        tw.SetActive(false);
        GameObject door = Node("Door", center);
        door.AddComponent<UISprite>();
        Box(door, "Door").isTrigger = true;
        Box(Node("Block_L", door), "MZ");
        Box(Node("Block_R", door), "MZ");
        foreach (string name in new[] { "Elastic_1", "Elastic_2" })
        {
            GameObject elastic = Node(name, center);
            elastic.AddComponent<UISlider>();
            Box(elastic, "GG").size = new Vector3(40, 436, 1);
        }
        GameObject row = Node("Elastic_3", center);
        Box(row, "RQ");
        row.AddComponent<UIGrid>().cellWidth = 50;
        GameObject up = Node("UpContainer", game);
        Node("Score", up, -40, 560).AddComponent<UIGrid>().cellWidth = 40;
        GameObject bar = Node("BG", up, 0, 500);
        bar.AddComponent<UISlider>();
        bar.AddComponent<Animator>();
        Node("FG", bar).AddComponent<UISprite>();
        Node("Btn", up, 300, 560);

        GameObject select = Node("LevelSelect", ui, 0, -500);
        select.AddComponent<LevMgeCtrl_2>().gCtrl = gameCtrl;
        Node("Btn", select);
        foreach (string name in new[] { "L", "DSpeed", "M_PX", "M_R", "M_V" })
        {
            Node(name, select).AddComponent<UILabel>();
        }
        GameObject editor = Node("LevelEditor", ui, 0, -560);
        LevMgeCtrl levMgeCtrl = editor.AddComponent<LevMgeCtrl>();
        levMgeCtrl.gCtrl = gameCtrl;
        Node("Btn", editor);
        foreach (FieldInfo field in typeof(LevMgeCtrl).GetFields())
        {
            if (field.FieldType == typeof(UILabel)) field.SetValue(levMgeCtrl, Node(field.Name, editor).AddComponent<UILabel>());
        }

        GameObject audio = Node("Audio", null);
        audio.AddComponent<AudioCtrl>().sounds = new[]
        {
            new AudioClip("bgm", 60), new AudioClip("click", 0.2f), new AudioClip("bumper", 0.3f),
            new AudioClip("combo", 1.5f), new AudioClip("goal", 1), new AudioClip("post", 0.3f),
            new AudioClip("aim", 0.2f), new AudioClip("shoot", 0.3f), new AudioClip("lose", 2)
        };
        Node("BGAudio", audio).AddComponent<AudioSource>().volume = 0.7f;
        Node("ClickAudio", audio).AddComponent<AudioSource>();
        Node("GameAudio", audio).AddComponent<AudioSource>();
        GameObject message = Node("Message", null);
        message.AddComponent<MessageCtrl>();
        GameObject sdk = Node("SDK", null);
        sdk.AddComponent<InitYMSDK>();
        sdk.AddComponent<InitMVSDK>();
        GameObject example = Node("Example", null);
        example.AddComponent<Example>();

        Engine.Load(ui, audio, message, sdk, example);
        Engine.Frame();
    }

    /// <summary>
    /// The prefabs that the scripts load from Prefab/, registered by that path.
    /// </summary>
    static void Prefabs()
    {
        GameObject window = Node("Window", null);
        window.AddComponent<WindowCtrl>();
        Node("YH", Node("Btn", window)).AddComponent<UISprite>();
        Node("Btn_1", window);
        GameObject pause = Node("PauseWindow", null);
        pause.AddComponent<PauseWindow>();
        Node("Btn_1", pause);
        Node("Btn_2", pause);
        GameObject goal = Node("Goal", null);
        goal.AddComponent<DestroyItem>().desTime = 1;
        RenderSort sort = goal.AddComponent<RenderSort>();
        sort.render = goal.AddComponent<Renderer>();
        sort.order = 3;
        GameObject hud = Node("HUD", null);
        hud.AddComponent<UISprite>();
        hud.AddComponent<HUDText>()._delay = 0.5f;
        GameObject arrow = Node("Arrow", null);
        Node("JT", arrow).AddComponent<UISprite>();
        foreach (GameObject prefab in new[] { window, pause, goal, hud, arrow })
        {
            Resources.prefabs["Prefab/" + prefab.name] = prefab;
        }
        foreach (string name in new[] { "S", "s 1", "YD", "Man" })
        {
            GameObject sprite = Node(name, null);
            sprite.AddComponent<UISprite>();
            Resources.prefabs["Prefab/" + name] = sprite;
        }
    }

    static GameObject Node(string name, GameObject parent, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static BoxCollider Box(GameObject go, string tag)
    {
        go.tag = tag;
        return go.AddComponent<BoxCollider>();
    }

    /// <summary>
    /// The object at a path of names from a root of the scene, e.g. UIRoot/StartWindow/Btn_1.
    /// </summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/', 2);
        foreach (GameObject root in Engine.roots)
        {
            if (root.name != names[0]) continue;
            return names.Length == 1 ? root : root.transform.Find(names[1])?.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Runs one typed command; each but show takes one frame, and wait takes S seconds of them.
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                GameObject button = Find(rest);
                if (button == null || !button.activeInHierarchy)
                {
                    Console.WriteLine("no active object at " + rest);
                }
                else
                {
                    button.SendMessage("OnClick");
                }
                Engine.Frame();
                break;
            case "down":
                Touch(TouchPhase.Began, rest);
                break;
            case "move":
                Touch(TouchPhase.Moved, rest);
                break;
            case "up":
                Touch(TouchPhase.Ended, rest);
                break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(rest) * 60); i > 0; i--)
                {
                    Engine.Frame();
                }
                break;
            case "set":
                string[] pathText = rest.Split(' ', 2);
                Find(pathText[0]).GetComponent<UILabel>().text = pathText.Length > 1 ? pathText[1] : "";
                Engine.Frame();
                break;
            case "gui":
                GUI.pressed.Add(rest);
                Engine.Frame();
                break;
            case "background":
                Engine.Broadcast("OnApplicationPause", true);
                Engine.Frame();
                break;
            case "show":
                foreach (GameObject root in Engine.roots)
                {
                    Show(root, "");
                }
                break;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// One finger: down and move put it at screen pixels X Y, up lifts it; it is held in between.
    /// </summary>
    static void Touch(TouchPhase phase, string xy)
    {
        if (phase != TouchPhase.Ended)
        {
            string[] numbers = xy.Split(' ');
            Input.touch.position = new Vector2(float.Parse(numbers[0]), float.Parse(numbers[1]));
        }
        Input.touch.phase = phase;
        Input.touchCount = 1;
        Engine.Frame();
        Input.touch.phase = TouchPhase.Stationary;
        if (phase == TouchPhase.Ended) Input.touchCount = 0;
    }

    static void Show(GameObject go, string indent)
    {
        if (!go.activeSelf) return;
        string line = indent + go.name + " " + go.transform.localPosition;
        foreach (Component c in go.components)
        {
            if (c is UISprite sprite && sprite.spriteName != null) line += " sprite=" + sprite.spriteName;
            if (c is UISprite ring && ring.fillAmount < 1) line += " fill=" + ring.fillAmount.ToString("0.00");
            if (c is UIWidget widget && widget.alpha < 1) line += " alpha=" + widget.alpha.ToString("0.00");
            if (c is UILabel label) line += " text=\"" + label.text + "\"";
            if (c is UISlider slider) line += " value=" + slider.value.ToString("0.00");
            if (c is AudioSource source) line += " clip=" + source.clip?.name + " volume=" + source.volume + (source.isPlaying ? " playing" : "");
        }
        Console.WriteLine(line);
        foreach (Transform child in go.transform.children)
        {
            Show(child.gameObject, indent + "  ");
        }
    }
}
