// The start: plays the engine's part on the stand-in in stubs/. It builds the two scenes in code,
// as the engine would load them, runs frames and turns typed commands into clicks and mouse drags.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game without a window: Main feeds standard input to Command, and Boot and Command are
/// public, so tests can drive the same path.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Boot();
        // Reads until standard input ends, when ReadLine returns null; each line becomes one
        // command and one frame, empty lines included.
        for (string line; (line = Console.ReadLine()) != null;)
            Command(line);
    }

    /// <summary>Registers the scenes in build order, loads the menu and runs its first frame.</summary>
    public static void Boot()
    {
        // Camera uses this portrait size for its aspect: with orthographic size 5, the view
        // reaches 5 * 1080 / 1920 = 2.8125 world units to each side of the camera.
        Screen.width = 1080;
        Screen.height = 1920;
        // Cleared first because Boot can run more than once in a process; list order is the build
        // index, so 0 is the menu and 1 the level.
        SceneManager.builders.Clear();
        SceneManager.builders.Add(BuildMenu);
        SceneManager.builders.Add(BuildLevel);
        // Loading builds the menu's objects, and the frame after it runs their Start methods,
        // because Engine.Frame starts every behaviour not yet started.
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>Runs one command (click NAME, drag FROM TO, show), then one frame.</summary>
    public static void Command(string line)
    {
        // An empty or all-space line gives no words, so FirstOrDefault is null and the usage text
        // is printed.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click" when words.Length == 2: Click(words[1]); break;
            case "drag" when words.Length == 3: Drag(words[1], words[2]); break;
            case "show": Show(); break;
            default: Console.WriteLine("commands: click NAME, drag FROM TO, show"); break;
        }
        // A frame follows every command, even an unknown one, so a scene loaded by a click gets
        // its Start calls before the next command.
        Engine.Frame();
    }

    static void Click(string name)
    {
        // Several objects can share a name, such as the two Menu buttons of the level scene.
        // Ordering by the negated active flag puts active buttons first, since false sorts before
        // true, and keeps creation order among equals.
        Button button = Engine.objects.Where(o => o.name == name).Select(o => o.GetComponent<Button>())
            .Where(b => b != null).OrderBy(b => !b.gameObject.activeInHierarchy).FirstOrDefault();
        if (button == null)
            Console.WriteLine("no button " + name);
        else if (!button.Click())
            Console.WriteLine(name + (button.gameObject.activeInHierarchy ? " is locked" : " is hidden"));
    }

    static void Drag(string from, string to)
    {
        GameObject start = GameObject.Find(from), end = GameObject.Find(to);
        if (start == null || end == null)
        {
            Console.WriteLine("no object " + (start == null ? from : to));
            return;
        }
        // The steps go press, then move the mouse, then a frame, then release. Behaviours that
        // read Input.mousePosition in Update see it at the target while the press is still held,
        // before OnMouseUp.
        Engine.Press(Camera.main.WorldToScreenPoint(start.transform.position));
        Input.mousePosition = Camera.main.WorldToScreenPoint(end.transform.position);
        Engine.Frame();
        Engine.Release();
    }

    static void Show()
    {
        foreach (GameObject o in Engine.objects.Where(o => o.transform.parent == null).ToList())
            Show(o, "");
    }

    static void Show(GameObject o, string indent)
    {
        // An inactive object is skipped together with its whole subtree, so hidden panels and
        // their buttons are not listed.
        if (!o.activeSelf)
            return;
        Vector3 p = o.transform.position;
        string line = indent + o.name + Numbers(p.x, p.y, p.z);
        if (o.transform is RectTransform r)
            line += " anchored" + Numbers(r.anchoredPosition.x, r.anchoredPosition.y);
        if (o.GetComponent<Text>() is Text text)
            line += " text \"" + text.text + "\"";
        if (o.GetComponent<Button>() is Button button)
            line += " interactable " + (button.interactable ? "true" : "false");
        if (o.GetComponent<Image>()?.overrideSprite is Sprite sprite)
            line += " sprite " + sprite.name;
        Console.WriteLine(line);
        for (int i = 0; i < o.transform.childCount; i++)
            Show(o.transform.GetChild(i).gameObject, indent + "  ");
    }

    /// <summary>
    /// Each value gets a leading space and two decimals in the invariant culture, so (-500, 0)
    /// prints " -500.00 0.00" whatever the machine's locale.
    /// </summary>
    static string Numbers(params float[] values) =>
        string.Concat(values.Select(v => " " + v.ToString("0.00", CultureInfo.InvariantCulture)));

    /// <summary>
    /// The constructor adds the object to Engine.objects. With a parent, setting the world position
    /// to the parent's leaves the child at the parent's origin with a zero local offset.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        GameObject o = new GameObject(name);
        T component = o.AddComponent<T>();
        o.transform.parent = parent;
        if (parent != null)
            o.transform.position = parent.position;
        return component;
    }

    static Button MakeButton(string name, Transform parent, params Action[] listeners)
    {
        Button button = Make<Button>(name, parent);
        button.onClick.AddRange(listeners);
        return button;
    }

    /// <summary>A prefab: an object kept out of the scene, with a 1x1 collider.</summary>
    static GameObject Prefab(string name)
    {
        GameObject o = new GameObject(name);
        // Taken out of Engine.objects so the prefab gets no frames, can't be found and can't be
        // clicked; only its Instantiate copies enter the scene.
        Engine.objects.Remove(o);
        o.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        return o;
    }

    static void BuildMenu()
    {
        Make<Camera>("Main Camera").transform.position = new Vector3(0, 0, -10);

        Button mute = MakeButton("Mute", null);
        mute.gameObject.AddComponent<Image>();
        mute.gameObject.AddComponent<AudioSource>();
        AudioManager audio = mute.gameObject.AddComponent<AudioManager>();
        audio.MuteBtn = mute;
        audio.Mute = new Sprite { name = "Mute" };
        audio.unMute = new Sprite { name = "unMute" };
        mute.onClick.AddRange(new Action[] { audio.Click, audio.MusicMute });

        // Each panel starts where UIManager's back buttons send it.
        UIManager ui = Make<UIManager>("UIManager");
        // Each name must be a public field of UIManager, because GetField returns null otherwise
        // and SetValue then throws.
        var places = new (string name, float x, float y)[] {
            ("Menu", 0, 0), ("Dificulty", -500, 0), ("Easylevel1", 0, 820), ("Easylevel2", 977, 3),
            ("NormalLevel1", 0, -820), ("NormalLevel2", -977, 3), ("HardLevel1", 1460, 0), ("HardLevel2", -1460, 0) };
        Transform[] panels = places.Select(p =>
        {
            RectTransform panel = Make<RectTransform>(p.name);
            panel.anchoredPosition = new Vector2(p.x, p.y);
            typeof(UIManager).GetField(p.name).SetValue(ui, panel);
            return (Transform)panel;
        }).ToArray();

        // Each name is both the button's name and a public parameterless UIManager method bound by
        // CreateDelegate. The number indexes places, so ("NextBtn1", 4) sits on NormalLevel1.
        var handlers = new (string name, int panel)[] {
            ("PlayBtn", 0), ("BackBtn", 1), ("EasyLevel1", 1), ("NormalLvl1", 1), ("Hardlvl1", 1),
            ("NextBtn", 2), ("BackBtn1", 2), ("BackBtn2", 3), ("NextBtn1", 4), ("BackBtn3", 4),
            ("BackBtn4", 5), ("NextBtn2", 6), ("BackBtn5", 6), ("BackBtn6", 7) };
        foreach (var h in handlers)
            MakeButton(h.name, panels[h.panel], audio.Click, (Action)Delegate.CreateDelegate(typeof(Action), ui, h.name));

        // 24 level buttons on each of the six level pages.
        LevelManager levels = Make<LevelManager>("LevelManager");
        // Button i sits on page 2 + i / 24, so Level1 to Level24 go on Easylevel1 and Level49
        // starts NormalLevel1. Each lambda captures its own i, so Level76 calls levelToLoad(75).
        levels.levelBtn = Enumerable.Range(0, 144)
            .Select(i => MakeButton("Level" + (i + 1), panels[2 + i / 24], audio.Click, () => levels.levelToLoad(i))).ToArray();
    }

    static void BuildLevel()
    {
        Camera camera = Make<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        Game game = camera.gameObject.AddComponent<Game>();
        GameObject bg = Prefab("bg");
        bg.AddComponent<BgBlock>().margin = 0.1f;
        game.bgPrefab = bg.transform;
        string[] colors = { "orange", "red", "green", "yellow", "purple", "blue" };
        game.blockPrefabs1 = colors.Select(c => Prefab(c + "1").transform).ToArray();
        game.blockPrefabs2 = colors.Select(c => Prefab(c + "2").transform).ToArray();
        game.topMargin = 1.5f;
        game.bottomMargin = 1f;
        game.leftMargin = 0.25f;
        game.rightMargin = 0.25f;

        Make<PlaySound>("PlaySound").gameObject.AddComponent<AudioSource>();
        Make<GoogleAdMobile>("GoogleAdMobile");

        PuaseMenu menu = Make<PuaseMenu>("PuaseMenu");
        menu.game = game;
        menu.lvlNumber = Make<Text>("LevelNumber");
        // The panels are plain root objects; hiding them once their buttons are added makes those
        // buttons inactive in the hierarchy until a panel is shown.
        menu.puaseMenuUI = new GameObject("PausePanel");
        menu.winnerMenuUI = new GameObject("WinnerPanel");
        MakeButton("Pause", null, menu.Puase);
        MakeButton("Resume", menu.puaseMenuUI.transform, menu.Resume);
        MakeButton("Again", menu.puaseMenuUI.transform, menu.Again);
        MakeButton("Menu", menu.puaseMenuUI.transform, menu.SceneLoader);
        MakeButton("Next", menu.winnerMenuUI.transform, menu.NextLevel);
        MakeButton("Menu", menu.winnerMenuUI.transform, menu.SceneLoader);
        menu.puaseMenuUI.SetActive(false);
        menu.winnerMenuUI.SetActive(false);
    }
}
