// The start: plays Unity's part. It builds the scenes and prefabs in code, wired as the editor
// would wire them (placeholder art: blank sprites, silent clips), runs the frames, and takes typed
// commands, one a line, in place of touches. See README.md for the commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the game from the console: Start builds a run, then each input line goes through Do, and
/// each command ends with one frame.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Start();
        string line;
        // Input ends when ReadLine returns null, and a frame can set Engine.quit to stop sooner.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // A failing command, such as a bad number or key name, prints its message, and the
            // loop goes on to the next line.
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    /// <summary>A new run: registers the scenes and prefabs, loads Menu and runs its first frames.</summary>
    public static void Start()
    {
        // The engine is reset first and the stored state reread, so a second Start begins from
        // what was saved, not from the last run's memory.
        Engine.Reset();
        GameData.Load();
        // Each scene is built by the matching method below when it loads, and LoadScene and
        // Functions ask for these exact names.
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Levels", Levels);
        Engine.RegisterScene("Game", Game);
        // Prefabs are factories called by name; for example, GameManager loads "Brick" with
        // Resources.Load.
        Engine.RegisterPrefab("Tutorial", () => Label("Tutorial", null, "Match free bricks in pairs. A brick is free with nothing on it and a side open.").gameObject);
        Engine.RegisterPrefab("RateWindow", RateWindowPrefab);
        Engine.RegisterPrefab("DarknessWindow", () => Add<DarknessWindow>(Label("DarknessWindow", null, "The darkness has covered the world.").gameObject).gameObject);
        Engine.RegisterPrefab("UnlockLevels", () => Add<UnlockLevelsWindow>(Label("UnlockLevels", null, "Unlock all levels?").gameObject).gameObject);
        // Describe reads a brick's MeshRenderer, so each brick needs one.
        Engine.RegisterPrefab("Brick", () => { GameObject brick = Go("Brick"); Add<MeshRenderer>(brick); Add<Brick>(brick); return brick; });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        // Two frames run before the first command is read.
        Run(2);
    }

    static void Run(int frames)
    {
        // Stops early if a frame sets Engine.quit.
        for (int i = 0; i < frames && !Engine.quit; i++)
            Engine.Frame();
    }

    /// <summary>
    /// Scans active objects in Engine.Objects order; pick returns null to skip one, and the result
    /// is null if no object matches.
    /// </summary>
    static T First<T>(Func<GameObject, T> pick) where T : class
    {
        return Engine.Objects.Where(g => g.activeInHierarchy).Select(pick).FirstOrDefault(c => c != null);
    }

    /// <summary>Carries out one typed command, then runs a frame.</summary>
    public static void Do(string line)
    {
        // Splits off the command word and keeps the rest whole: "slider Music 0.5" gives "slider"
        // and "Music 0.5".
        string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1] : null;
        // An empty line returns with no frame run. "wait 1.5" runs (int)(1.5 * 60) = 90 frames,
        // "key Escape" stores that KeyCode in Input.keyDown, and "click Name" clicks the first
        // active object with that exact name that has a click handler.
        if (w.Length == 0)
            return;
        else if (w[0] == "show")
            Show();
        else if (w[0] == "wait")
            Run((int)(float.Parse(arg, CultureInfo.InvariantCulture) * 60));
        else if (w[0] == "key")
            Input.keyDown = Enum.Parse<KeyCode>(arg);
        else if (w[0] == "click" && First(g => g.name == arg ? g.GetComponent<IPointerClickHandler>() : null) is IPointerClickHandler click)
            click.OnPointerClick(new PointerEventData());
        else if (w[0] == "drag" && First(g => g.GetComponent<IBeginDragHandler>() as Component) is Component view)
        {
            // Plays a finger drag on the first active object that handles drag begins, and that
            // object also needs the drag and drag-end handlers and a ScrollRect. One event object
            // goes through begin, drag and end, and the content moves between begin and drag.
            PointerEventData e = new PointerEventData();
            ((IBeginDragHandler)view).OnBeginDrag(e);
            RectTransform content = view.GetComponent<ScrollRect>().content;
            // Only x moves: content at x -440 with "drag 220" ends at -220.
            content.anchoredPosition = new Vector2(content.anchoredPosition.x + float.Parse(arg, CultureInfo.InvariantCulture), content.anchoredPosition.y);
            ((IDragHandler)view).OnDrag(e);
            ((IEndDragHandler)view).OnEndDrag(e);
        }
        else if (w[0] == "slider" && arg != null && First(g => g.name == arg.Split(' ')[0] ? g.GetComponent<Slider>() : null) is Slider slider)
        {
            // The Slider setter clamps to its range, so "slider Quality 5" leaves the value at 3.
            slider.value = float.Parse(arg.Split(' ')[1], CultureInfo.InvariantCulture);
            // Setting the value does not raise the event, so the handler is called here as a
            // user's change would; a slider with no handler, such as Darkness, is skipped.
            slider.onValueChanged?.Invoke();
        }
        else if (!Call(w[0], arg))
            Console.WriteLine("cannot do: " + line);
        // Every command, even one that prints "cannot do", advances one frame.
        Run(1);
    }

    // "Type.Method [arg]": as a button calls a method of the first active component of that type.
    static bool Call(string target, string arg)
    {
        // "GameUI.Pause true" names a type in the game's assembly and a method; any target without
        // exactly one dot fails.
        string[] parts = target.Split('.');
        Type type = parts.Length == 2 ? typeof(GameData).Assembly.GetType(parts[0]) : null;
        // Takes the first active object that has a component of that type or a subtype.
        Component c = type == null ? null : First(g => g.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType));
        // Matches by name and by parameter count (none without an argument, one with it), and the
        // first match wins among overloads.
        MethodInfo m = c?.GetType().GetMethods().FirstOrDefault(x => x.Name == parts[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
        if (m == null)
            return false;
        // The text is converted to the parameter's type: "true" becomes a bool for Pause. A failed
        // conversion throws to the loop in Main.
        m.Invoke(c, arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
        return true;
    }

    static void Show()
    {
        Console.WriteLine("== " + Engine.scene);
        // Only root objects start a tree; children print under their parents.
        foreach (GameObject g in Engine.Objects.Where(g => !g.transform.parent))
            Show(g.transform, 0);
    }

    static void Show(Transform t, int depth)
    {
        // activeSelf is checked, so an inactive object hides its whole subtree.
        if (!t.gameObject.activeSelf)
            return;
        // Two spaces of indent per level, then the name and each component's description in
        // component order.
        Console.WriteLine(new string(' ', depth * 2) + t.gameObject.name + string.Concat(t.GetComponents<Component>().Select(Describe)));
        foreach (Transform child in t)
            Show(child, depth + 1);
    }

    static string Describe(Component c)
    {
        switch (c)
        {
            case Text text: return " \"" + text.text.Replace("\n", " ") + "\"";
            // 0.456 prints as "0.46".
            case Slider s: return " [" + s.value.ToString("0.##") + " of " + s.maxValue + "]";
            case Image i: return " (image " + (i.sprite ? i.sprite.name : "blank") + ", alpha " + i.color.a.ToString("0.##") + ")";
            case ScrollRect r: return " (scrolled to " + r.normalizedPosition.y.ToString("0.###") + ")";
            // free mirrors enabled, which GameManager sets from IsFree. Any renderer colour with
            // blue below 1 counts as selected, against the default white's 1.
            case Brick b: return " (id " + b.brickID + ", type " + b.type + (b.enabled ? ", free" : "") + (b.GetComponent<MeshRenderer>().material.color.b < 1 ? ", selected" : "") + ")";
            // An AudioSource with no clip adds nothing, and an Animator shows only the flags that
            // are set.
            case AudioSource a: return a.clip ? " (music " + a.clip.name + (a.isPlaying ? " playing" : "") + ", volume " + a.volume.ToString("0.##") + (a.loop ? ", loop)" : ")") : "";
            case Animator a: return (a.GetBool("hide") ? " (hide)" : "") + (a.GetBool("show") ? " (show)" : "");
            default: return "";
        }
    }

    /// <summary>
    /// The object is parented before it is activated; active false builds a hidden part, such as a
    /// level's Highlight.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent)
            g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(GameObject g) where T : Component, new() { return g.AddComponent<T>(); }

    static Text Label(string name, Transform parent, string text)
    {
        Text t = Add<Text>(Go(name, parent));
        t.text = text;
        return t;
    }

    /// <summary>
    /// Mono at 44100 Hz, so the length reads back as seconds: 0.2 s gives 8820 samples, and 8820 /
    /// 44100 = 0.2.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

    /// <summary>
    /// The handler runs only when Do invokes it after a "slider" command.
    /// </summary>
    static Slider Slider(string name, Transform parent, float max, Action changed)
    {
        Slider s = Add<Slider>(Go(name, parent));
        s.maxValue = max;
        s.onValueChanged = changed;
        return s;
    }

    static void Menu()
    {
        // These managers are built in the menu scene; AudioManager and Fade keep their own objects
        // across loads through their Instance getters.
        GameObject music = Go("MusicManager");
        Add<AudioSource>(music);
        Add<AudioSource>(music);
        Add<MusicManager>(music).audioClips = new[] { Clip("menu", 90), Clip("game 1", 60), Clip("game 2", 60), Clip("game 3", 60), Clip("game 4", 60) };
        GameObject audio = Go("AudioManager");
        // AudioManager finds this AudioSource with GetComponent, so both go on the same object.
        Add<AudioSource>(audio);
        Add<AudioManager>(audio).buttonClick = Clip("click", 0.2f);
        GameObject fade = Go("Fade");
        Add<Canvas>(fade);
        // Fade reads this Image through GetComponent, so it shares the object.
        Add<Image>(fade);
        Add<Fade>(fade);

        GameObject canvas = Go("MenuCanvas");
        Add<Canvas>(canvas);
        MainMenu menu = Add<MainMenu>(canvas);
        menu.main = Add<Animator>(Go("Main", canvas.transform));
        GameObject play = Label("PlayButton", menu.main.transform, "Play").gameObject;
        Add<Animator>(play);
        Add<GameButton>(play);
        Label("AeButton", menu.main.transform, "Like us");
        menu.settings = Add<Animator>(Go("Settings", canvas.transform));
        MenuSettings settings = Add<MenuSettings>(menu.settings.gameObject);
        settings.start_buttons = Label("StartButtons", settings.transform, "Settings, Credits, Achievements").gameObject;
        settings.game_settings = Go("GameSettings", settings.transform);
        settings.music_slider = Slider("Music", settings.game_settings.transform, 1, settings.ChangeMusicVolume);
        settings.audio_slider = Slider("Audio", settings.game_settings.transform, 1, settings.ChangeAudioVolume);
        // Quality runs from 0 to 3, while music and audio run from 0 to 1.
        settings.quality_slider = Slider("Quality", settings.game_settings.transform, 3, settings.ChangeQualityLevel);
        settings.credits = Go("Credits", settings.transform);
        ScrollRect scroll = Add<ScrollRect>(settings.credits);
        // The label's transform is the scrolled content, and normalizedPosition measures against
        // its size.
        scroll.content = (RectTransform)Label("CreditsList", settings.credits.transform, "Design, code, art, music: the team").transform;
        scroll.content.sizeDelta = new Vector2(600, 2000);
        Add<Credits>(settings.credits);
    }

    static GameObject RateWindowPrefab()
    {
        GameObject window = Go("RateWindow");
        Add<Animator>(window);
        RateWindow rate = Add<RateWindow>(window);
        // The three labels start empty.
        rate.header = Label("Header", window.transform, "");
        rate.negative_button = Label("NegativeButton", window.transform, "");
        rate.positive_button = Label("PositiveButton", window.transform, "");
        return window;
    }

    static void Levels()
    {
        GameObject canvas = Go("LevelsCanvas");
        Add<Canvas>(canvas);
        LevelsSelection selection = Add<LevelsSelection>(canvas);
        // One sprite for each of the first four GameTheme names, named after it; the first one
        // shows at start.
        selection.backgrounds = Enum.GetNames(typeof(GameTheme)).Take(4).Select(n => new Sprite { name = n }).ToArray();
        selection.background = Add<Image>(Go("Background", canvas.transform));
        selection.background.sprite = selection.backgrounds[0];

        GameObject strip = Go("LevelStrip", canvas.transform);
        ScrollRect scroll = Add<ScrollRect>(strip);
        scroll.content = (RectTransform)Go("Content", strip.transform).transform;
        // Each level takes a 200 cell plus 20 spacing, so 80 levels make the content 17600 wide.
        scroll.content.sizeDelta = new Vector2(220 * GameData.Instance.GameLevels, 200);
        GridLayoutGroup grid = Add<GridLayoutGroup>(scroll.content.gameObject);
        grid.cellSize = new Vector2(200, 200);
        grid.spacing = new Vector2(20, 0);
        Add<LevelsView>(strip).view_content = scroll.content;
        // level is zero-based while the object name is one-based: index 0 is "Level 1".
        for (int i = 0; i < GameData.Instance.GameLevels; i++)
        {
            Text label = Label("Level " + (i + 1), scroll.content, "");
            LevelSelector level = Add<LevelSelector>(label.gameObject);
            level.level = i;
            level.label = label;
            level.highlight = Go("Highlight", label.transform, false);
        }
        // This slider gets no change handler, so "slider Darkness" sets it without a callback.
        Add<DarknessIndicator>(Add<Slider>(Go("Darkness", canvas.transform)).gameObject);
    }

    static void Game()
    {
        GameObject canvas = Go("GameCanvas");
        Add<Canvas>(canvas);
        GameUI ui = Add<GameUI>(canvas);
        // The board is a root object, outside the canvas.
        GameManager board = Add<GameManager>(Go("Board"));

        EndWindow end = Add<EndWindow>(Go("EndWindow", canvas.transform));
        end.win_sound = Clip("win", 2);
        end.background = Go("EndBackground", end.transform, false);
        end.level = Label("LevelText", end.background.transform, "");
        end.time = Label("TimeText", end.background.transform, "");
        end.score = Label("ScoreText", end.background.transform, "");
        // Three star objects, "Star 1" to "Star 3", under the hidden background.
        end.stars = Enumerable.Range(1, 3).Select(n => Go("Star " + n, end.background.transform)).ToArray();
        Text message = Label("ResetDarknessWindow", end.transform, "");
        Add<ResetDarknessWindow>(message.gameObject).window_text = message;
        end.reset_darkness_window = message.gameObject;
        // Hidden only after it is wired into the end window.
        message.gameObject.SetActive(false);

        // GameManager and GameUI share one object: GameManager shows it when no free pair is left,
        // and GameUI.StartGame hides it again.
        ui.outOfMovesWindow = board.outOfMovesWindow = Label("OutOfMovesWindow", canvas.transform, "No moves left").gameObject;
        Add<OutOfMovesWindow>(ui.outOfMovesWindow).loose = Clip("loose", 2);
        ui.outOfMovesWindow.SetActive(false);
        ui.pauseWindow = Label("PauseWindow", canvas.transform, "Paused").gameObject;
        Add<PauseWindow>(ui.pauseWindow);
        ui.pauseWindow.SetActive(false);
        board.endWindow = end;
    }
}
