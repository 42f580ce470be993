/*
 * Pins down the rules the job tests rest on, one edge case at a time. These cover crate time steps
 * and blocking, history truncation, undo limits, pushes against a key, doors held open by the
 * player and saved progress. They also cover audio, effect lifetimes, splash skipping and tile
 * animation windows. Most tests build a level with Run.Level and overwrite crate histories or
 * fields directly. They then issue commands and read back positions, tags, times and log counts.
 * Crates come from Run.Crates in its order, so each map's crate layout fixes which variable is
 * which.
 */
using System.Collections.Generic;
using System.Reflection;
using Tiled2Unity;
using UnityEngine;
using Xunit;
using static MoveDirection;

/// <summary>The rules the jobs rest on, with their branches and edge cases.</summary>
public class RuleTests
{
    /// <summary>
    /// Builds a history from its arguments; for example, H(TOP, RGT) is the two-step history TOP
    /// then RGT.
    /// </summary>
    static List<MoveDirection> H(params MoveDirection[] moves) { return new List<MoveDirection>(moves); }

    [Fact]
    public void MoveTime_ATakenTargetKeepsTheLaterObjectAndABlockerIsResolvedFirst()
    {
        // When the player steps right, A at (2, 1) replays RGT toward (3, 1) and B at (4, 1)
        // replays LFT toward the same tile. A gets the tile and reaches currTime 1, while B stays
        // put with currTime still 0.
        Run run = Run.Level("#######\n#.C.C.#\n#P....#\n#######");
        CrateMove a = Run.Crates[0], b = Run.Crates[1];
        (a.history, b.history) = (H(RGT), H(LFT));
        run.Do("d");
        Assert.Equal(((3, 1), (4, 1)), (Run.At(a.gameObject), Run.At(b.gameObject)));
        Assert.Equal((1, 0), (a.currTime, b.currTime));

        // Two crates stepping onto each other's tiles trade places.
        run = Run.Level("#######\n#.CC..#\n#P....#\n#######");
        (a, b) = (Run.Crates[0], Run.Crates[1]);
        (a.history, b.history) = (H(RGT), H(LFT));
        // A at (2, 1) with RGT and B at (3, 1) with LFT swap tiles.
        run.Do("d");
        Assert.Equal(((3, 1), (2, 1)), (Run.At(a.gameObject), Run.At(b.gameObject)));

        // B waits on A, which steps first and frees the tile, or which is stopped by the player's target.
        foreach (MoveDirection aMove in new[] { RGT, BOT })
        {
            // B at (3, 1) wants (4, 1), which A holds. With RGT, A moves to (5, 1) and B follows
            // to (4, 1). With BOT, A's target (4, 2) is the player's target, so A stays and B
            // stays at (3, 1).
            run = Run.Level("#######\n#..CC.#\n#..P..#\n#######");
            (b, a) = (Run.Crates[0], Run.Crates[1]);
            (b.history, a.history) = (H(RGT), H(aMove));
            run.Do("d");
            bool freed = aMove == RGT;
            Assert.Equal(freed ? (5, 1) : (4, 1), Run.At(a.gameObject));
            Assert.Equal(freed ? (4, 1) : (3, 1), Run.At(b.gameObject));
        }
    }

    [Fact]
    public void TimeHistory_ANewMoveDropsRedoAndTheEndsDoNothing()
    {
        Run run = Run.Level("#######\n#P....#\n#..C..#\n#.....#\n#######");
        CrateMove crate = Run.Crates[0];
        (crate.history, crate.currTime) = (H(TOP, RGT, BOT), 1);
        // At currTime 1 the RGT and BOT entries after it are dropped, LFT is appended and currTime
        // becomes 2, the new end.
        crate.TimeNew(LFT);
        Assert.Equal(H(TOP, LFT), crate.history);
        Assert.Equal(2, crate.currTime);
        run.Do("wait 0.5");
        // At the end of the history TimeFront starts no move, and at currTime 0 TimeBack neither
        // moves nor drops below 0.
        crate.TimeFront();
        Assert.False(crate.IsMoving());
        crate.currTime = 0;
        crate.TimeBack();
        Assert.Equal(0, crate.currTime);
        Assert.False(crate.IsMoving());
    }

    [Fact]
    public void Undo_TwoUndosAfterThreeMovesGiveTheStateAfterTheFirst()
    {
        Run run = Run.Level("########\n#PC....#\n########");
        // Three pushes then two undos leave the state after the first push: player (2, 1), crate
        // (3, 1), both histories RGT alone and both times 1.
        run.Do("d", "d", "d", "x", "x");
        CrateMove crate = Run.Crates[0];
        Assert.Equal(((2, 1), (3, 1)), (Run.At("Player"), Run.At(crate.gameObject)));
        Assert.Equal(H(RGT), crate.history);
        Assert.Equal(H(RGT), Run.Get<PlayerMove>("Player").history);
        Assert.Equal((1, 1), (crate.currTime, Run.Get<GameLogic>("GameLogic").GetCurrTime()));
    }

    [Fact]
    public void Undo_IsIgnoredWhileMovingOrPaused()
    {
        Run run = Run.Level("#P....#");
        run.Do("d", "d");
        Input.SetAxis("Horizontal", 1f);
        run.Frame();
        // X lands while the third step is still moving and is dropped; after the step ends the
        // game is paused, so the next "x" does nothing either.
        Input.PressKey(KeyCode.X);
        run.Frame();
        run.Do("wait 0.5", "p", "x");
        Assert.Equal(0, run.Count("[sound] RFX rewindTime"));
        Assert.Equal(3, Run.Get<GameLogic>("GameLogic").GetCurrTime());
    }

    [Fact]
    public void CheckMove_ARowAgainstAKeyButtonDoesNotMove()
    {
        // Crates at 2 and 3 with the key at 4 behind them: the whole push is refused and the key
        // stays untaken.
        Run run = Run.Level("#PCCK.D#");
        run.Do("d");
        Assert.Equal(((1, 0), (2, 0), (3, 0)), (Run.At("Player"), Run.At(Run.Crates[0].gameObject), Run.At(Run.Crates[1].gameObject)));
        Assert.Equal("Button", Run.Find("Key").tag);
    }

    [Fact]
    public void Key_AnUndoThatStaysAfterTheKeyLeavesItTaken()
    {
        Run run = Run.Level("#P.K..D.#");
        // The third step leaves the key tile; undoing it puts the player back on the key, but key
        // and door stay taken.
        run.Do("d", "d", "d", "x");
        Assert.Equal(("Untagged", "Untagged"), (Run.Find("Key").tag, Run.Find("Door").tag));
    }

    [Fact]
    public void Door_ReleasedOnThePlayerStaysOpenUntilThePlayerLeaves()
    {
        // Pushing the crate onto the plate at (3, 4) opens the door at (3, 1), and the player then
        // walks round to (4, 1).
        Run run = Run.Level("#########\n#..d....#\n#.......#\n#.......#\n#PC_....#\n#########");
        GameObject door = Run.Find("PlateDoor");
        run.Do("d", "w", "d", "d", "w", "w");
        Assert.Equal(((4, 1), "Untagged"), (Run.At("Player"), door.tag));
        // Stepping left onto the door sends the crate back off the plate to (2, 4), yet the door
        // stays open and hidden while the player stands in it; stepping down out of it closes it.
        run.Do("a");
        Assert.Equal(((3, 1), (2, 4)), (Run.At("Player"), Run.At(Run.Crates[0].gameObject)));
        Assert.Equal("Untagged", door.tag);
        Assert.False(door.GetComponent<SpriteRenderer>().enabled);
        run.Do("s");
        Assert.Equal("Wall", door.tag);
    }

    [Fact]
    public void EndBox_ProgressIsOnlyRaisedAndNeedsTheKey()
    {
        Run run = Run.Level("#PE#", "#PE#", "#PE#");
        // Two "k" steps never write LevelCompleted, and when 5 is saved they do not lower it.
        run.Do("k", "k");
        Assert.False(PlayerPrefs.HasKey("LevelCompleted"));
        run = Run.Level("#PE#", "#PE#", "#PE#");
        PlayerPrefs.SetInt("LevelCompleted", 5);
        run.Do("k", "k");
        Assert.Equal(5, PlayerPrefs.GetInt("LevelCompleted"));
    }

    [Fact]
    public void StageSelect_ASavedZeroUnlocksOnlyTheFirstAndOnePanelHidesPrevAndNext()
    {
        // With nothing saved, opening the stages reads 0: only Level1 is unlocked, and with two
        // levels neither Prev nor Next shows.
        Run run = Run.Menu("#PE#", "#PE#");
        run.Do("click Stages");
        Assert.Equal(0, PlayerPrefs.GetInt("LevelCompleted"));
        Assert.True(Run.Get<UnityEngine.UI.Button>("Level1").interactable);
        Assert.False(Run.Get<UnityEngine.UI.Button>("Level2").interactable);
        Assert.False(Run.Find("Prev") || Run.Find("Next"));
    }

    [Fact]
    public void Audio_CurrentKeepsTheTrackNoneStopsItAndRewindAndPushDoNotStack()
    {
        Run run = Run.Level("#P.CC..#");
        AudioManager.instance.ChangeBGM(MusicToLoad.GAMEMUSIC);
        // CURRENT leaves the playing track alone, so gameMusic is logged once; NONE stops playback
        // and clears the clip.
        AudioManager.instance.ChangeBGM(MusicToLoad.CURRENT);
        AudioSource bgm = Run.Get<AudioSource>("BGM");
        Assert.True(bgm.isPlaying);
        Assert.Equal(1, run.Count("[sound] BGM gameMusic"));
        AudioManager.instance.ChangeBGM(MusicToLoad.NONE);
        Assert.False(bgm.isPlaying || bgm.clip);

        // Player at 1 with crates at 3 and 4: the second and third steps each push the row, so
        // moveBox plays twice.
        run.Do("d", "d", "d");
        Assert.Equal(2, run.Count("[sound] CFX moveBox"));
        // Two undos on consecutive frames both apply, taking time from 3 to 1, but rewindTime
        // plays only once.
        Input.PressKey(KeyCode.X);
        run.Frame();
        Input.PressKey(KeyCode.X);
        run.Frame();
        Assert.Equal(1, Run.Get<GameLogic>("GameLogic").GetCurrTime());
        Assert.Equal(1, run.Count("[sound] RFX rewindTime"));
    }

    [Fact]
    public void Audio_VolumesComeBackFromPrefsAndTheFirstRunWritesDefaults()
    {
        new Run("#PE#");
        // Prefs set after the run is created but before its first frame are picked up, and the SFX
        // value sets both the SFX and CFX sources.
        PlayerPrefs.SetFloat("BGM", 0.2f);
        PlayerPrefs.SetFloat("SFX", 0.7f);
        Engine.Step(Host.Frame);
        Assert.Equal((0.2f, 0.7f, 0.7f), (Run.Get<AudioSource>("BGM").volume, Run.Get<AudioSource>("SFX").volume, Run.Get<AudioSource>("CFX").volume));

        // A fresh run's first frame leaves both saved volumes at 1.
        new Run("#PE#").Frame();
        Assert.Equal((1f, 1f), (PlayerPrefs.GetFloat("BGM"), PlayerPrefs.GetFloat("SFX")));
    }

    [Fact]
    public void Pfx_UnknownIndexIsIgnoredAndAOneShotGoesAfterDurationPlusLifetime()
    {
        Run run = Run.Level("#P.#");
        run.Clear();
        // Index 7 is unknown and logs nothing. A one-shot and a looping effect both still exist at
        // 1.4 s; by 1.6 s the one-shot is gone and the looping one remains.
        PfxManager.instance.PlayPfx(7, Vector3.zero);
        Assert.Equal("", run.Log.ToString());
        PfxManager.instance.PlayPfx(3, Vector3.zero);
        PfxManager.instance.PlayPfx(4, Vector3.zero, true);
        run.Do("wait 1.4");
        Assert.True(Run.Find("Pfx3(Clone)") && Run.Find("Pfx4(Clone)"));
        run.Do("wait 0.2");
        Assert.False(Run.Find("Pfx3(Clone)"));
        Assert.True(Run.Find("Pfx4(Clone)"));
    }

    [Fact]
    public void Splash_NoSkipBeforeSkipTimeNorAtAllWithoutAHint()
    {
        Run run = new Run("#PE#");
        // Space at 0.4 s comes before the hint shows, so it is ignored.
        run.Do("wait 0.4", "space", "wait 0.1");
        Assert.False(Run.Find("SkipHint"));
        Assert.Equal("Splash", run.Scene);

        run = new Run("#PE#");
        SplashScreenTransition splash = Run.Get<SplashScreenTransition>("Splash");
        // With skipText cleared by reflection, space at 1.5 s does nothing and the splash ends
        // only by its timer.
        typeof(SplashScreenTransition).GetField("skipText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(splash, null);
        run.Do("wait 1.5", "space");
        Assert.Equal("Splash", run.Scene);
        run.Do("wait 1.1");
        Assert.Equal("MainMenu", run.Scene);
    }

    [Fact]
    public void TileAnimator_ShowsOnlyInItsWindowOfEachCycle()
    {
        Run run = Run.Level("#P.#");
        GameObject tile = new GameObject("Tile");
        MeshRenderer mesh = tile.AddComponent<MeshRenderer>();
        TileAnimator anim = tile.AddComponent<TileAnimator>();
        (anim.StartTime, anim.Duration, anim.TotalAnimationTime) = (0.2f, 0.3f, 1f);
        List<bool> shown = new List<bool>();
        // The waits add up to 0.1, 0.3, 0.8, 1.1 and 1.3 s, which fall 0.1, 0.3, 0.8, 0.1 and 0.3
        // into the 1 s cycle; only the 0.3 points lie in the 0.2 to 0.5 window.
        foreach (float t in new[] { 0.1f, 0.2f, 0.5f, 0.3f, 0.2f })
        {
            // Invariant culture keeps a decimal point in the command text.
            run.Do("wait " + t.ToString(System.Globalization.CultureInfo.InvariantCulture));
            shown.Add(mesh.enabled);
        }
        Assert.Equal(new[] { false, true, false, false, true }, shown);
    }
}
