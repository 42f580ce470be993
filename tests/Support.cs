using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the game through the example host, with what the stand-in printed.</summary>
public class Run
{
    public readonly Host Host;
    public readonly StringWriter Log = new StringWriter();

    /// <summary>Starts at the splash; the maps become LevelT1, LevelT2, ... at build index 6 on.</summary>
    public Run(params string[] maps)
    {
        Engine.Out = Log;
        Host = new Host(maps.Select((m, i) => global::Level.Parse("LevelT" + (i + 1), m)).ToList());
    }

    /// <summary>Starts the game, then loads the first map's level as the splash would its next scene.</summary>
    public static Run Level(params string[] maps)
    {
        Run run = new Run(maps);
        SceneManager.LoadScene(6);
        run.Host.Step(Host.Frame);
        return run;
    }

    /// <summary>Starts the game and waits for the splash to load the main menu.</summary>
    public static Run Menu(params string[] maps)
    {
        Run run = new Run(maps.Length > 0 ? maps : new[] { "#PE#" });
        run.Do("wait 3.1");
        return run;
    }

    public void Do(params string[] commands)
    {
        foreach (string c in commands) Assert.True(Host.Command(c), c);
    }

    public void Frame() { Host.Step(Host.Frame); }

    public string Scene { get { return SceneManager.GetActiveScene().name; } }

    public int Count(string printed)
    {
        string log = Log.ToString();
        int n = 0;
        for (int i = log.IndexOf(printed); i >= 0; i = log.IndexOf(printed, i + 1)) n++;
        return n;
    }

    public void Clear() { Log.GetStringBuilder().Clear(); }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>The tile (column, row) an object stands on.</summary>
    public static (int, int) At(GameObject go)
    {
        Vector3 p = go.transform.position;
        return ((int)Math.Round(p.x), (int)Math.Round(-p.y));
    }

    public static (int, int) At(string name) { return At(GameObject.Find(name)); }

    /// <summary>The crates ordered as GameLogic finds them: row by row, left to right.</summary>
    public static CrateMove[] Crates { get { return GameObject.FindObjectsOfType<CrateMove>(); } }
}
