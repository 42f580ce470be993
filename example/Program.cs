/*
 * Runs the game in the console with no window. Main loads level maps from the arguments or, if
 * there are none, from the levels folder beside the executable, and builds a Host. The Host
 * constructor resets the engine, registers the scenes, requests build index 0 and steps one frame.
 * Main echoes each typed line and Command turns it into input for the coming frames. When Command
 * accepts a line, Screen prints a text view of the active scene: its name, the level grid, texts,
 * sliders and buttons. The loop ends at end of input or once the game sets Engine.Quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The example host: it does the engine's part on the stand-in engine. It registers the scenes,
/// feeds typed commands as input, steps the frames and prints what the screen would show.
/// </summary>
public class Host
{
    /// <summary>
    /// One frame at 60 per second. Step splits game time into whole frames of this length and
    /// passes each one to Engine.Step.
    /// </summary>
    public const float Frame = 1f / 60f;
    readonly Dictionary<string, Level> levels;

    public Host(IList<Level> levels)
    {
        // Reset comes first because it also empties the build list. Engine.Step loads a requested
        // scene only at the end of a frame, so the frame stepped after LoadScene(0) puts the first
        // scene in place before Main prints it.
        Engine.Reset();
        Scenes.Register(levels);
        // Levels are keyed by Name so that Screen can tell a level scene from a menu. Two maps
        // with the same file name make ToDictionary throw.
        this.levels = levels.ToDictionary(l => l.Name);
        SceneManager.LoadScene(0);
        Step(Frame);
    }

    public static void Main(string[] args)
    {
        // Paths given as arguments keep their order; with none, the folder's .txt files are sorted
        // by path. That order becomes the build order, so the first map gets build index 6 (see
        // Scenes.Register).
        string[] files = args.Length > 0 ? args
            : Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "levels"), "*.txt").OrderBy(f => f).ToArray();
        Host host = new Host(files.Select(Level.Load).ToList());
        Console.Write(host.Screen());
        string line;
        // Quit is checked before each read, so a command that quits the game ends the run without
        // waiting for another line.
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // The screen is printed only for an accepted command; a rejected one shows just the
            // line that Engine.Print wrote.
            if (host.Command(line)) Console.Write(host.Screen());
        }
    }

    /// <summary>Steps frames of 1/60 s for the given game time, until the game quits.</summary>
    public void Step(float seconds)
    {
        // Rounds to whole frames with a floor of one. For example, 0.5 s gives 30 frames and 2 s
        // gives 120, while 0.001 s or a negative time still runs one. The loop stops early once
        // the game quits.
        int frames = Math.Max(1, (int)Math.Round(seconds / Frame));
        for (int i = 0; i < frames && !Engine.Quit; i++) Engine.Step(Frame);
    }

    /// <summary>Feeds one command as input for the coming frame, then steps half a second (or the seconds given).</summary>
    public bool Command(string line)
    {
        // Runs of spaces are ignored. A blank line has no words and returns false without stepping
        // a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return false;
        float seconds = 0.5f;
        GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
        bool named = words[0] == "select" || words[0] == "click" || words[0] == "slider";
        // select, click and slider act on the object named by the second word, through the current
        // EventSystem. If either is missing, the command is refused and no time passes.
        if (named && (target == null || EventSystem.current == null))
        {
            Engine.Print("no " + (words.Length > 1 ? words[1] : "name") + " to " + words[0] + " here");
            return false;
        }
        switch (words[0])
        {
            // Input set here is seen only during the first frame stepped below, because
            // Engine.Step clears Input at the end of every frame.
            case "w": Input.SetAxis("Vertical", 1f); break;
            case "s": Input.SetAxis("Vertical", -1f); break;
            case "d": Input.SetAxis("Horizontal", 1f); break;
            case "a": Input.SetAxis("Horizontal", -1f); break;
            case "x": Input.PressKey(KeyCode.X); break;
            case "u": Input.PressButton("Undo"); break;
            case "r": Input.SetAxis("Jump", -1f); break;
            case "p": Input.PressButton("Pause"); break;
            case "k": Input.PressButton("Skip"); break;
            case "space": Input.PressKey(KeyCode.Space); break;
            case "select":
                EventSystem.current.SetSelectedGameObject(target);
                Input.PressKey(KeyCode.DownArrow);
                break;
            case "submit":
                Input.PressKey(KeyCode.Return);
                // Return is pressed even when the scene has no EventSystem; Submit is sent only
                // when one exists.
                if (EventSystem.current) EventSystem.current.Submit();
                break;
            case "click": EventSystem.current.Click(target); break;
            case "slider":
                EventSystem.current.Drag(target);
                // Needs a third word in invariant format, such as 0.75. A missing or non-numeric
                // value throws out of Command.
                target.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                break;
            // Only waits: "wait 2" steps 120 frames with no input.
            case "wait": seconds = float.Parse(words[1], CultureInfo.InvariantCulture); break;
            default:
                Engine.Print("unknown command: " + line);
                return false;
        }
        // Unless the command was wait, this is the default half second, which is 30 frames.
        Step(seconds);
        return true;
    }

    /// <summary>The scene's name; in a level its grid, time and arrows; then the active UI.</summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        Scene scene = SceneManager.GetActiveScene();
        // " (fading)" marks a LevelLoader fade in progress. The loader outlives scene loads, so
        // the mark can appear in any scene.
        sb.Append("== ").Append(scene.name).Append(LevelLoader.instance && LevelLoader.instance.fading ? " (fading)" : "").AppendLine(" ==");
        GameLogic logic = GameObject.FindObjectsOfType<GameLogic>().FirstOrDefault();
        GameObject[] all = GameObject.FindObjectsOfType<GameObject>();
        // The grid is drawn only when the scene has a GameLogic and its name is one of the loaded
        // maps. Menus therefore list just texts, sliders and buttons.
        if (logic && levels.TryGetValue(scene.name, out Level level)) DrawLevel(sb, logic, level, all);
        foreach (GameObject go in all)
        {
            Text text = go.GetComponent<Text>();
            if (text) sb.AppendLine("text: " + text.text);
            Slider slider = go.GetComponent<Slider>();
            if (slider) sb.AppendLine("slider " + go.name + ": " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        }
        GameObject selected = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
        // Buttons are grouped by their parent's name, and those without a parent go under
        // "buttons". The selected one is prefixed with ">" and a non-interactable one is marked
        // "(locked)", giving lines such as "MainPanel: >[Play]  [Stages]".
        foreach (IGrouping<string, Button> group in all.Select(g => g.GetComponent<Button>()).Where(b => b)
            .GroupBy(b => b.transform.parent ? b.transform.parent.name : "buttons"))
        {
            sb.AppendLine(group.Key + ": " + string.Join("  ", group.Select(b =>
                (b.gameObject == selected ? ">" : "") + "[" + b.name + "]" + (b.interactable ? "" : "(locked)"))));
        }
        return sb.ToString();
    }

    static void DrawLevel(StringBuilder sb, GameLogic logic, Level level, GameObject[] all)
    {
        // Starts as dots, one per character of each map row. An object at world (3, -2) lands at
        // row 2, column 3, which inverts how Scenes.BuildLevel places tiles.
        char[][] grid = level.Rows.Select(r => new string('.', r.Length).ToCharArray()).ToArray();
        List<GameObject> crates = new List<GameObject>();
        // Ordered by Rank, so on a shared cell a crate overwrites a floor tile and the player
        // overwrites both. OrderBy is stable, so equal ranks keep the order they were found in.
        foreach (GameObject go in all.OrderBy(Rank))
        {
            char c = Symbol(go);
            int col = (int)Math.Round(go.transform.position.x), row = (int)Math.Round(-go.transform.position.y);
            // Objects with no symbol or outside the map are not drawn, but crates are still
            // collected for the arrow lines below.
            if (c != ' ' && row >= 0 && row < grid.Length && col >= 0 && col < grid[row].Length) grid[row][col] = c;
            if (go.GetComponent<CrateMove>()) crates.Add(go);
        }
        foreach (char[] row in grid) sb.AppendLine(new string(row));
        sb.AppendLine("time " + logic.GetCurrTime());
        foreach (GameObject crate in crates)
        {
            List<string> shown = new List<string>();
            for (int i = 0; i < crate.transform.childCount; i++)
            {
                // Children without a SpriteRenderer are skipped, such as the four side colliders
                // that Scenes.Mover adds. A shown arrow with any red reads as undo, otherwise as
                // redo.
                SpriteRenderer arrow = crate.transform.GetChild(i).GetComponent<SpriteRenderer>();
                if (arrow && arrow.enabled) shown.Add((arrow.color.r > 0 ? "undo to " : "redo to ") + Tile(arrow.transform.position));
            }
            if (shown.Count > 0) sb.AppendLine("crate " + Tile(crate.transform.position) + ": " + string.Join(", ", shown));
        }
        // Each of the four HUD arrows counts as lit whenever its Image colour is not pure white.
        foreach (string name in new[] { "UI_TopArrow", "UI_RgtArrow", "UI_BotArrow", "UI_LftArrow" })
        {
            GameObject arrow = GameObject.Find(name);
            if (arrow && !IsWhite(arrow.GetComponent<Image>().color)) sb.AppendLine("lit: " + name);
        }
    }

    /// <summary>
    /// Exact comparison of red, green and blue; alpha is ignored.
    /// </summary>
    static bool IsWhite(Color c) { return c.r == 1 && c.g == 1 && c.b == 1; }

    /// <summary>
    /// Converts a world position to a map cell written "(col,row)", so (2, -3) gives "(2,3)".
    /// </summary>
    static string Tile(Vector3 p) { return "(" + Math.Round(p.x) + "," + Math.Round(-p.y) + ")"; }

    /// <summary>
    /// 2 for the player, 1 for a crate, 0 for everything else.
    /// </summary>
    static int Rank(GameObject go) { return go.GetComponent<PlayerMove>() ? 2 : go.GetComponent<CrateMove>() ? 1 : 0; }

    /// <summary>
    /// Inverts the characters that Scenes.BuildLevel reads and adds letters for changed states. A
    /// crate tagged HoleCrate draws "c", and a wall-tagged door draws "D" if it is named Door and
    /// "d" otherwise. A door with any other tag draws "/", a key not tagged Button draws "k", and a
    /// plate whose sprite is not white draws "=". Unmatched objects give a space, which is not
    /// drawn.
    /// </summary>
    static char Symbol(GameObject go)
    {
        if (go.GetComponent<PlayerMove>()) return 'P';
        if (go.GetComponent<CrateMove>()) return go.tag == "HoleCrate" ? 'c' : 'C';
        if (go.GetComponent<DoorScript>()) return go.tag == "Wall" ? (go.name == "Door" ? 'D' : 'd') : '/';
        if (go.GetComponent<KeyScript>()) return go.tag == "Button" ? 'K' : 'k';
        if (go.GetComponent<PressurePlateScript>()) return IsWhite(go.GetComponent<SpriteRenderer>().color) ? '_' : '=';
        if (go.GetComponent<HoleScript>()) return 'O';
        if (go.GetComponent<EndBoxScript>()) return 'E';
        if (go.GetComponent<TriggerText>()) return 'T';
        return go.name == "Wall" ? '#' : ' ';
    }
}
