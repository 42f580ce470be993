/*
 * Turns level text files into Level maps and builds every scene of the game in code. Register adds
 * the scenes in build order, each with a builder that Engine runs when that scene loads. Level
 * scenes start at index 6, after four menu scenes and two empty ones. Builders create GameObjects,
 * add the game's components and set their fields, directly or through SetField by reflection.
 * BuildLevel reads a map character by character and places tiles at x = column, y = -row. Only
 * after every object exists does it link keys, plates, doors and the hint zone.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>A level map: one character a tile, row 0 at the top, and an optional hint line.</summary>
public class Level
{
    /// <summary>
    /// The file name without its extension. It is used both as the scene name and as Host's
    /// dictionary key.
    /// </summary>
    public string Name;
    public string[] Rows;
    public string Hint = "";

    public static Level Parse(string name, string text)
    {
        Level level = new Level { Name = name };
        List<string> rows = new List<string>();
        // Carriage returns are stripped and the text is split on line feeds. A line starting with
        // "hint:" sets Hint, and a later one replaces it. Empty lines are dropped and every other
        // line becomes a row, so rows may differ in length. For example, "##\r\n\r\nhint:
        // push\n#P" gives Rows ["##", "#P"] and Hint "push".
        foreach (string line in text.Replace("\r", "").Split('\n'))
        {
            if (line.StartsWith("hint:")) level.Hint = line.Substring(5).Trim();
            else if (line.Length > 0) rows.Add(line);
        }
        level.Rows = rows.ToArray();
        return level;
    }

    public static Level Load(string path)
    {
        return Parse(Path.GetFileNameWithoutExtension(path), File.ReadAllText(path));
    }
}

/// <summary>
/// Builds the game's scenes in code, setting the scripts' fields as the inspector would. Clips,
/// sprites and effects are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// At 0.9, boxes on cells one unit apart stay separate. Engine.Overlap needs a centre distance
    /// under (0.9 + 0.9) / 2 = 0.9, so only objects on the same cell touch, or a mover's side box
    /// and the cell it sits on.
    /// </summary>
    public const float TileSize = 0.9f;

    /// <summary>Registers the build list: 0 Splash, 1 MainMenu, 2 StageSelect, 3 Options, 4 and 5 placeholders, then the levels.</summary>
    public static void Register(IList<Level> levels)
    {
        Engine.AddScene("Splash", Splash);
        Engine.AddScene("MainMenu", MainMenu);
        // The count is read when StageSelect is built, and one button is made per registered
        // level.
        Engine.AddScene("StageSelect", () => StageSelect(levels.Count));
        Engine.AddScene("Options", Options);
        Engine.AddScene("Placeholder4", () => { });
        Engine.AddScene("Placeholder5", () => { });
        // Each loop pass captures its own level, so every scene builds its own map.
        foreach (Level level in levels) Engine.AddScene(level.Name, () => BuildLevel(level));
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        // The parent is set without keeping the world position, so x and y are relative to the
        // parent.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static void SetField(object target, string field, object value)
    {
        // Looks the field up on the runtime type, so private fields declared only in a base class
        // are not found. A name that is not found gives null, and SetValue then throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static Text MakeText(string name, string text, Transform parent = null)
    {
        Text t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, Transform parent, UnityAction onClick, MusicToLoad music = MusicToLoad.CURRENT)
    {
        GameObject go = Make(name, parent);
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        // Every button gets a ButtonSoundScript carrying the music choice, CURRENT unless one is
        // given.
        go.AddComponent<ButtonSoundScript>().musicToLoad = music;
        return b;
    }

    static GameObject Panel(string name, bool selector)
    {
        GameObject panel = Make(name);
        if (selector) panel.AddComponent<ButtonSelector>();
        return panel;
    }

    static void Splash()
    {
        MakeText("Title", "Splash");
        // The skip hint starts inactive; SplashScreenTransition receives it as skipText.
        GameObject hint = MakeText("SkipHint", "Press Space to skip").gameObject;
        hint.SetActive(false);
        SplashScreenTransition splash = Make("Splash").AddComponent<SplashScreenTransition>();
        // Set by reflection, so these fields need not be public.
        SetField(splash, "nextScene", "MainMenu");
        SetField(splash, "skipText", hint);

        GameObject audio = Make("AudioManager");
        // The AudioSource children exist before AudioManager is added. Objects in a loading scene
        // are woken only after the builder returns, so the manager's Awake already sees them and
        // the clips set below.
        foreach (string source in new[] { "BGM", "SFX", "CFX", "RFX" }) Make(source, audio.transform).AddComponent<AudioSource>();
        AudioManager manager = audio.AddComponent<AudioManager>();
        // Every public AudioClip field gets a silent clip named after the field. A name ending in
        // Music gets 44100 * 60 samples at 44100 Hz, which is 60 s; any other gets 13230 samples,
        // which is 0.3 s.
        foreach (FieldInfo f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            bool music = f.Name.EndsWith("Music");
            f.SetValue(manager, AudioClip.Create(f.Name, music ? 44100 * 60 : 44100 * 3 / 10, 1, 44100, false));
        }

        PfxManager pfx = Make("PfxManager").AddComponent<PfxManager>();
        // Seven effects, Pfx0 to Pfx6, are made with Engine.Prefab, so none of them is woken,
        // found or unloaded with the scene; each lives 0.5 s.
        for (int i = 0; i < 7; i++)
        {
            GameObject effect = Engine.Prefab("Pfx" + i);
            ParticleSystem.MainModule main = effect.AddComponent<ParticleSystem>().main;
            main.startLifetime = new ParticleSystem.MinMaxCurve(0.5f);
            pfx.pfxGoList.Add(effect);
        }

        GameObject loaderObject = Make("LevelLoader");
        // LevelLoader's Awake keeps it across loads with DontDestroyOnLoad, so only the splash
        // scene creates one. Its fade image starts fully transparent and each fade takes 0.2 s.
        LevelLoader loader = loaderObject.AddComponent<LevelLoader>();
        loader.fadeImage = Make("Fade", loaderObject.transform).AddComponent<Image>();
        loader.fadeImage.color = new Color(0, 0, 0, 0);
        loader.fadeTime = 0.2f;
    }

    static void MainMenu()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        MainMenuBehaviour menu = Make("Menu").AddComponent<MainMenuBehaviour>();
        // Both panels get a ButtonSelector. The quit confirmation starts hidden, and the menu
        // swaps the two through mainMenu and confirmQuit.
        GameObject main = Panel("MainPanel", true), confirm = Panel("ConfirmQuit", true);
        MakeButton("Play", main.transform, menu.LoadGame, MusicToLoad.GAMEMUSIC);
        MakeButton("Stages", main.transform, () => menu.ChangeScene("StageSelect"));
        MakeButton("Options", main.transform, () => menu.ChangeScene("Options"));
        MakeButton("Quit", main.transform, menu.ConfirmQuit);
        MakeButton("Yes", confirm.transform, menu.QuitGame);
        MakeButton("No", confirm.transform, menu.ReturnToMainMenu);
        MakeText("QuitText", "Quit the game?", confirm.transform);
        confirm.SetActive(false);
        menu.mainMenu = main;
        menu.confirmQuit = confirm;
    }

    static void StageSelect(int levelCount)
    {
        Make("EventSystem").AddComponent<EventSystem>();
        GameObject controller = Make("StageSelect");
        StageSelect stages = controller.AddComponent<StageSelect>();
        MainMenuBehaviour menu = controller.AddComponent<MainMenuBehaviour>();
        stages.worldText = MakeText("WorldText", "");
        for (int i = 0; i < levelCount; i++)
        {
            // Levels are grouped three per world panel. With four levels, World1 holds Level1 to
            // Level3 (build indices 6 to 8) and World2 holds Level4 (index 9).
            if (i % 3 == 0) stages.worldPanels.Add(Make("World" + (i / 3 + 1)));
            // Copied into a local so that each button's lambda keeps its own index; a lambda
            // capturing the for variable would see its final value.
            int buildIndex = 6 + i;
            stages.allButtons.Add(MakeButton("Level" + (i + 1), stages.worldPanels.Last().transform,
                () => stages.EnterStage(buildIndex), MusicToLoad.GAMEMUSIC));
        }
        // Prev, Next and Back have no parent, so Host lists them under "buttons".
        stages.prevButton = MakeButton("Prev", null, stages.PreviousWorld).gameObject;
        stages.nextButton = MakeButton("Next", null, stages.NextWorld).gameObject;
        MakeButton("Back", null, () => menu.ChangeScene("MainMenu"));
    }

    static void Options()
    {
        Make("EventSystem").AddComponent<EventSystem>();
        GameObject controller = Make("Options");
        MainMenuBehaviour menu = controller.AddComponent<MainMenuBehaviour>();
        Slider[] sliders = new Slider[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject go = Make(i == 0 ? "BGMSlider" : "SFXSlider");
            sliders[i] = go.AddComponent<Slider>();
            // The first slider is the BGM slider and the second the SFX one; SliderVolume receives
            // them in that order.
            go.AddComponent<AudioSliderScript>().isBGM = i == 0;
            go.AddComponent<ButtonSoundScript>();
        }
        SliderVolume volume = controller.AddComponent<SliderVolume>();
        volume.volumeSlider = sliders[0];
        volume.sfxSlider = sliders[1];
        MakeButton("Back", null, () => menu.ChangeScene("MainMenu"));
    }

    /// <summary>A level: GameLogic, camera, background, UI arrows, pause menu and the map's objects.</summary>
    public static void BuildLevel(Level level)
    {
        Make("EventSystem").AddComponent<EventSystem>();
        GameObject logicObject = Make("GameLogic");
        logicObject.AddComponent<ChangeSceneController>();
        // GameLogic starts from a fresh, blank GameSetupData.
        logicObject.AddComponent<GameLogic>().setup = ScriptableObject.CreateInstance<GameSetupData>();

        GameObject cameraObject = Make("Main Camera");
        // The tag lets Camera.main find this camera.
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>().orthographic = true;
        GameObject background = Make("Background");
        background.AddComponent<SpriteRenderer>();
        background.AddComponent<ScaleModifier>().backgroundOrtho = 10f;
        // Host finds these four images by name to report which arrows are lit.
        foreach (string arrowName in new[] { "UI_TopArrow", "UI_RgtArrow", "UI_BotArrow", "UI_LftArrow" }) Make(arrowName).AddComponent<Image>();

        PauseMenuBehaviour pause = Make("PauseMenu").AddComponent<PauseMenuBehaviour>();
        // Unlike the menu panels, the pause panels get no ButtonSelector, and the confirmation
        // starts hidden.
        GameObject panel = Panel("PausePanel", false), confirm = Panel("PauseConfirm", false);
        MakeButton("Resume", panel.transform, pause.Resume);
        MakeButton("Menu", panel.transform, () => pause.ChangeScene("MainMenu"), MusicToLoad.MENUMUSIC);
        MakeButton("Quit", panel.transform, pause.ConfirmQuit);
        MakeButton("Yes", confirm.transform, pause.QuitGame);
        MakeButton("No", confirm.transform, pause.ReturnToPause);
        confirm.SetActive(false);
        pause.mainMenu = panel;
        pause.confirmQuit = confirm;

        // The arrow is made as a prefab, so it stays outside the scene, and every crate receives
        // the same object as its arrow.
        GameObject arrow = Engine.Prefab("Arrow");
        arrow.AddComponent<SpriteRenderer>();
        Transform map = Make("Map").transform;
        map.gameObject.GetOrAddComponent<TileLayer>();

        // One hint text, holding the map's hint line, and one pointer are shared by all T zones;
        // both start inactive.
        GameObject text = MakeText("HintText", level.Hint).gameObject, pointer = Make("Pointer");
        text.SetActive(false);
        pointer.SetActive(false);
        TriggerText hintZone = null;
        List<DoorScript> keyDoors = new List<DoorScript>(), plateDoors = new List<DoorScript>();
        List<KeyScript> keys = new List<KeyScript>();
        List<PressurePlateScript> plates = new List<PressurePlateScript>();

        for (int row = 0; row < level.Rows.Length; row++)
        {
            for (int col = 0; col < level.Rows[row].Length; col++)
            {
                char c = level.Rows[row][col];
                // Row 0 is at the top and later rows go downward, so character (col 4, row 2) sits
                // at (4, -2).
                float x = col, y = -row;
                switch (c)
                {
                    // Characters not listed here, such as "." or a space, create nothing.
                    case '#': Tile("Wall", "Wall", map, x, y); break;
                    case 'P': Mover("Player", Owner.PLAYER, map, x, y, null); break;
                    case 'C': Mover("Crate", Owner.CRATE, map, x, y, arrow); break;
                    case 'O': Tile("Hole", "Hole", map, x, y).AddComponent<HoleScript>(); break;
                    case 'E': Tile("End", "Untagged", map, x, y).AddComponent<EndBoxScript>(); break;
                    case 'K': keys.Add(Tile("Key", "Button", map, x, y).AddComponent<KeyScript>()); break;
                    case '_': plates.Add(Tile("Plate", "PressurePlate", map, x, y).AddComponent<PressurePlateScript>()); break;
                    // Both door kinds are tagged Wall and told apart by name, Door or PlateDoor,
                    // which Host relies on to draw "D" or "d".
                    case 'D': keyDoors.Add(Tile("Door", "Wall", map, x, y).AddComponent<DoorScript>()); break;
                    case 'd': plateDoors.Add(Tile("PlateDoor", "Wall", map, x, y).AddComponent<DoorScript>()); break;
                    case 'T':
                        GameObject zone = Tile("HintZone", "Untagged", map, x, y);
                        // Each hint zone gets a Rigidbody2D next to its collider.
                        zone.AddComponent<Rigidbody2D>();
                        TriggerText trigger = zone.AddComponent<TriggerText>();
                        trigger.textToDisplay = text;
                        trigger.pointer = pointer;
                        // hintZone keeps the first T in reading order, top row first and left to
                        // right.
                        hintZone = hintZone ?? trigger;
                        break;
                }
            }
        }
        // Key i opens key door i mod the number of key doors. With 3 keys and 2 doors, keys 0 and
        // 2 open door 0 and key 1 opens door 1. A map with keys but no D door throws
        // DivideByZeroException here.
        for (int i = 0; i < keys.Count; i++) keys[i].ObjectToOpen = keyDoors[i % keyDoors.Count];
        // Every plate opens all plate doors, and each plate gets its own copy of the array.
        foreach (PressurePlateScript plate in plates) plate.ObjectToOpen = plateDoors.ToArray();
        // Every door is given the first hint zone, or null if the map has no T.
        foreach (DoorScript door in keyDoors.Concat(plateDoors)) door.triggerText = hintZone;
    }

    static GameObject Tile(string name, string tag, Transform map, float x, float y)
    {
        // The tag comes from the caller; each tile gets a sprite and a 0.9 square box.
        GameObject go = Make(name, map, x, y);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>().size = new Vector2(TileSize, TileSize);
        return go;
    }

    static void Mover(string name, Owner owner, Transform map, float x, float y, GameObject arrow)
    {
        GameObject go = Tile(name, name, map, x, y);
        // The mover's own box is a trigger, so it reports other tiles that share its cell.
        go.GetComponent<BoxCollider2D>().isTrigger = true;
        BaseMoveScript mover;
        if (owner == Owner.PLAYER)
        {
            go.AddComponent<Animator>();
            mover = go.AddComponent<PlayerMove>();
        }
        else
        {
            CrateMove crate = go.AddComponent<CrateMove>();
            crate.arrow = arrow;
            mover = crate;
        }
        mover.thisOwner = owner;
        // Four trigger boxes, TOP, RGT, BOT and LFT, are placed one unit away at (0,1), (1,0),
        // (0,-1) and (-1,0). Each overlaps whatever sits on that neighbouring cell, but not the
        // mover's own box, which is 1 apart against the 0.9 limit.
        string[] sides = { "TOP", "RGT", "BOT", "LFT" };
        float[] dx = { 0, 1, 0, -1 }, dy = { 1, 0, -1, 0 };
        for (int i = 0; i < 4; i++)
        {
            GameObject side = Make(sides[i], go.transform, dx[i], dy[i]);
            BoxCollider2D col = side.AddComponent<BoxCollider2D>();
            col.size = new Vector2(TileSize, TileSize);
            col.isTrigger = true;
            side.AddComponent<ChildCollider>();
        }
    }
}
