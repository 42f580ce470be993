/*
 * Drives the game through Run objects and checks what each player-facing feature does. Each test
 * builds levels from text maps, which become LevelT1, LevelT2 and so on in order. It then issues
 * key, click, select, slider and wait commands, or sets input axes and steps single frames.
 * Afterwards it reads scene names, tile positions from Run.At, component state and counts of
 * tagged lines in the printed log. Run.Level loads the first map at once, Run.Menu waits for the
 * splash to reach the main menu, and a bare new Run starts at the splash. Tiles are (column, row)
 * with rows counted downward, so a map character's index in its line and its line number give its
 * tile.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tiled2Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each job of the game, driven by the host's input.</summary>
public class JobTests
{
    /// <summary>
    /// The splash hands over to the menu between 2.8 and 3.1 seconds of waiting; in a second, fresh
    /// run the skip hint is up by 1.1 seconds and space then loads the menu at once.
    /// </summary>
    [Fact]
    public void Job01_SplashLoadsMenuAfterTransitingTimeOrOnSpaceOnceSkippable()
    {
        Run run = new Run("#PE#");
        run.Do("wait 2.8");
        Assert.Equal("Splash", run.Scene);
        run.Do("wait 0.3");
        Assert.Equal("MainMenu", run.Scene);

        run = new Run("#PE#");
        run.Do("wait 1.1");
        // Space is only tried once the hint is active, since the rule tests show it is ignored
        // before that.
        Assert.True(Run.Find("SkipHint").activeSelf);
        run.Do("space");
        Assert.Equal("MainMenu", run.Scene);
    }

    [Fact]
    public void Job02_MainMenuButtonsLoadScenesAndQuitAsksFirst()
    {
        Run run = Run.Menu();
        run.Do("click Stages");
        Assert.Equal("StageSelect", run.Scene);
        // Back returns to the main menu, so each Back-then-button pair checks one menu button from
        // the same starting point.
        run.Do("click Back", "click Options");
        Assert.Equal("Options", run.Scene);
        run.Do("click Back", "click Play");
        Assert.Equal("LevelT1", run.Scene);

        run = Run.Menu();
        // Quit does not exit at once: it hides the main panel, enables the confirm panel's
        // selector and puts the selection on Yes.
        run.Do("click Quit");
        Assert.False(Run.Find("MainPanel"));
        Assert.True(Run.Get<ButtonSelector>("ConfirmQuit").enabled);
        Assert.Equal("Yes", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        // No reverses this and gives control back to the main panel's selector.
        run.Do("click No");
        Assert.False(Run.Find("ConfirmQuit"));
        Assert.True(Run.Get<ButtonSelector>("MainPanel").enabled);
        run.Do("click Quit", "click Yes");
        // Only Yes sets Engine.Quit, and the whole run must have logged no exception line.
        Assert.True(Engine.Quit);
        Assert.Equal(0, run.Count("[exception]"));
    }

    [Fact]
    public void Job03_LoadsFadeAndIgnoreInputWhileFading()
    {
        // The player starts at column 1 with the end at column 3; "d" reaches column 2 and the
        // axis frame starts the step onto the end, which begins the fade.
        Run run = Run.Level("#P.E#", "#P..#");
        run.Do("d");
        Input.SetAxis("Horizontal", 1f);
        run.Frame();
        Assert.True(LevelLoader.instance.fading);
        // Pause and Skip pressed mid-fade must be ignored: no pause panel appears and after 0.25 s
        // the scene is LevelT2.
        Input.PressButton("Pause");
        Input.PressButton("Skip");
        run.Host.Step(0.25f);
        Assert.Equal("LevelT2", run.Scene);
        Assert.True(LevelLoader.instance.fading);
        // LevelT2 is still fading in, so this axis input is dropped and the player stays on its
        // start tile (1, 0).
        Input.SetAxis("Horizontal", 1f);
        run.Do("wait 0.3");
        Assert.Equal((1, 0), Run.At("Player"));
        Assert.False(Run.Find("PausePanel"));
        // endLevel plays once for the whole transition, and the finished fade leaves the fade
        // image fully transparent.
        Assert.Equal(1, run.Count("[sound] CFX endLevel"));
        Assert.False(LevelLoader.instance.fading);
        Assert.Equal(0f, Run.Get<Image>("Fade").color.a);

        run = Run.Menu();
        // Two clicks one frame apart: the first starts the fade to StageSelect and the second
        // arrives mid-fade and is dropped.
        UnityEngine.EventSystems.EventSystem.current.Click(Run.Find("Stages"));
        run.Frame();
        UnityEngine.EventSystems.EventSystem.current.Click(Run.Find("Options"));
        run.Do("wait 0.5");
        Assert.Equal("StageSelect", run.Scene);
    }

    [Fact]
    public void Job04_StageSelectUnlocksSavedLevelsAndPagesWorlds()
    {
        // With one level saved as completed, the first two of four level buttons are interactable,
        // one past the saved count.
        Run run = Run.Menu("#PE#", "#PE#", "#PE#", "#PE#");
        PlayerPrefs.SetInt("LevelCompleted", 1);
        run.Do("click Stages");
        Assert.Equal(new[] { true, true, false, false },
            Run.Get<StageSelect>("StageSelect").allButtons.Select(b => b.interactable).ToArray());
        Assert.Equal("World 1", Run.Get<Text>("WorldText").text);
        // The first page has no Prev and the last has no Next; Level4 is on the second page while
        // Level1 is hidden with the first.
        Assert.False(Run.Find("Prev"));
        run.Do("click Next");
        Assert.Equal("World 2", Run.Get<Text>("WorldText").text);
        Assert.False(Run.Find("Next"));
        Assert.True(Run.Find("Level4") && !Run.Find("Level1"));
        // Level2 loads LevelT2, so button numbers follow map order.
        run.Do("click Prev", "click Level2");
        Assert.Equal("LevelT2", run.Scene);
    }

    [Fact]
    public void Job05_MovingGoesOneTileWithTriggerSoundEffectAndArrowFlash()
    {
        // The player steps from (1, 1) to (2, 1); the hole at (3, 1) and the walls stop any
        // further move.
        Run run = Run.Level("#####\n#P.O#\n#####");
        Input.SetAxis("Horizontal", 1f);
        run.Frame();
        // Read one frame into the step, while the right arrow is flashed; once the step ends the
        // arrow is white again.
        Assert.Equal(255f, Run.Get<Image>("UI_RgtArrow").color.g);
        run.Do("wait 0.5");
        Assert.Equal((2, 1), Run.At("Player"));
        Assert.Equal(Color.white, Run.Get<Image>("UI_RgtArrow").color);
        Assert.Equal(1, run.Count("[anim] Player MoveLeftRight"));
        Assert.Equal(1, run.Count("[sound] SFX playerMove, volume 0.25"));
        // The effect spawns at the start tile's world position: column 1, row 1 becomes (1, -1)
        // because rows run down the negative y axis.
        Assert.Equal(1, run.Count("[effect] Pfx2(Clone) at (1, -1)"));
        // Right leads into the hole and up into the wall, so neither command moves the player.
        run.Do("d", "w");
        Assert.Equal((2, 1), Run.At("Player"));
    }

    [Fact]
    public void Job06_PushingMovesTheRowAndAWallBehindStopsItAll()
    {
        // Crates at columns 2 and 3 with a free tile at 4: one push shifts both along and the
        // player to column 2, with a single moveBox sound for the row.
        Run run = Run.Level("######\n#PCC.#\n######");
        run.Do("d");
        Assert.Equal(new[] { (3, 1), (4, 1) }, Run.Crates.Select(c => Run.At(c.gameObject)).ToArray());
        Assert.Equal((2, 1), Run.At("Player"));
        // Nothing is still moving after the command returns, so the positions read are final.
        Assert.False(Run.Get<PlayerMove>("Player").IsMoving() || Run.Crates.Any(c => c.IsMoving()));
        Assert.Equal(1, run.Count("[sound] CFX moveBox"));
        // The front crate at column 4 now has the wall behind it, so the row and the player all
        // stay put.
        run.Do("d");
        Assert.Equal(new[] { (3, 1), (4, 1) }, Run.Crates.Select(c => Run.At(c.gameObject)).ToArray());
        Assert.Equal((2, 1), Run.At("Player"));
    }

    [Fact]
    public void Job07_TimeTravelStepsOtherCratesThroughTheirHistoryAndShowsArrows()
    {
        // The push moves the crate from (2, 2) to (3, 2), giving it one history step at currTime
        // 1, and the screen shows its undo arrow.
        Run run = Run.Level("######\n#....#\n#PC..#\n######");
        CrateMove crate = Run.Crates[0];
        run.Do("d");
        Assert.Contains("crate (3,2): undo to (2,2)", run.Host.Screen());
        // Up then left brings the player to (1, 1); the left step runs the crate back to (2, 2) at
        // currTime 0, and the arrow now offers redo.
        run.Do("w", "a");
        Assert.Equal((2, 2), Run.At(crate.gameObject));
        Assert.Equal(0, crate.currTime);
        Assert.Contains("crate (2,2): redo to (3,2)", run.Host.Screen());
        // A right step runs time forward and replays the crate's move.
        run.Do("d");
        Assert.Equal((3, 2), Run.At(crate.gameObject));
        Assert.Equal(1, crate.currTime);

        // Mostly left with a slight upward tilt moves left, so time runs back.
        Input.SetAxis("Horizontal", -1f);
        Input.SetAxis("Vertical", 0.2f);
        run.Frame();
        run.Do("wait 0.5");
        // Player back at (1, 1), crate back at (2, 2) and currTime 0 again.
        Assert.Equal(((1, 1), (2, 2)), (Run.At("Player"), Run.At(crate.gameObject)));
        Assert.Equal(0, crate.currTime);
    }

    [Fact]
    public void Job08_ACrateFillsAHoleThePlayerCrossesAndLeavingRestoresBoth()
    {
        // Player (1, 1), crate (2, 1), hole (3, 1): one push drops the crate into the hole,
        // retagging both and shrinking and darkening the crate.
        Run run = Run.Level("#######\n#PCO..#\n#.....#\n#######");
        GameObject crate = Run.Crates[0].gameObject, hole = Run.Find("Hole");
        run.Do("d");
        Assert.Equal(("HoleCrate", "FilledHole"), (crate.tag, hole.tag));
        Assert.Equal(0.85f, crate.transform.localScale.x, 3);
        Assert.Equal(0.7f, crate.GetComponent<SpriteRenderer>().color.r, 3);
        // The filled hole lets the player cross to (4, 1); the downward step then sends the crate
        // back out to (2, 1), which restores both tags and the full scale.
        run.Do("d", "d");
        Assert.Equal((4, 1), Run.At("Player"));
        run.Do("s");
        Assert.Equal((2, 1), Run.At(crate));
        Assert.Equal(("Crate", "Hole"), (crate.tag, hole.tag));
        Assert.Equal(1f, crate.transform.localScale.x);
    }

    [Fact]
    public void Job09_UndoRestoresTheLastCheckpointOrRestartsTheLevel()
    {
        // Two pushes take the crate to (3, 1) and then (4, 1); "u" goes back to the state after
        // the first, with one rewind sound.
        Run run = Run.Level("#######\n#PC...#\n#######");
        run.Do("d", "d", "u");
        Assert.Equal((2, 1), Run.At("Player"));
        Assert.Equal((3, 1), Run.At(Run.Crates[0].gameObject));
        Assert.Equal(new List<MoveDirection> { MoveDirection.RGT }, Run.Crates[0].history);
        Assert.Equal(1, run.Count("[sound] RFX rewindTime"));
        run.Do("x");
        // The next undo reloads the level instead: LevelT1 appears a second time in the log and
        // the player is back at (1, 1).
        Assert.Equal(2, run.Count("[scene] LevelT1"));
        Assert.Equal((1, 1), Run.At("Player"));
    }

    [Fact]
    public void Job10_NegativeJumpRestartsTheLevel()
    {
        Run run = Run.Level("#P..#");
        // After one step, "r" reloads LevelT1 (its second load in the log) and the player is back
        // at its start (1, 0).
        run.Do("d", "r");
        Assert.Equal(2, run.Count("[scene] LevelT1"));
        Assert.Equal((1, 0), Run.At("Player"));
    }

    [Fact]
    public void Job11_KeyOpensItsDoorAndUndoBeforeItBringsItBack()
    {
        // Key at column 3, door at 5: the second step lands on the key, which opens the door, and
        // the door's effect plays at (5, 0).
        Run run = Run.Level("#P.K.D.#");
        GameObject key = Run.Find("Key"), door = Run.Find("Door");
        run.Do("d", "d");
        Assert.Equal(("Untagged", "Untagged"), (key.tag, door.tag));
        Assert.False(key.GetComponent<SpriteRenderer>().enabled || door.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1, run.Count("[sound] SFX takeKey"));
        Assert.Equal(1, run.Count("[sound] SFX doorOpen"));
        Assert.Equal(1, run.Count("[effect] Pfx5(Clone) at (5, 0)"));
        // Undoing to before the key retags them Button and Wall and shows the key sprite again.
        run.Do("x");
        Assert.Equal(("Button", "Wall"), (key.tag, door.tag));
        Assert.True(key.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void Job12_APlateOpensItsDoorsWhilePressed()
    {
        // Plate at column 2 and its door at 4: standing on the plate opens the door and tints the
        // plate, and stepping off recloses it with doorClose and a white plate.
        Run run = Run.Level("#P_.d.#");
        GameObject plate = Run.Find("Plate"), door = Run.Find("PlateDoor");
        run.Do("d");
        Assert.Equal("Untagged", door.tag);
        Assert.Equal(0.7f, plate.GetComponent<SpriteRenderer>().color.r, 3);
        run.Do("d");
        Assert.Equal("Wall", door.tag);
        Assert.Equal(Color.white, plate.GetComponent<SpriteRenderer>().color);
        Assert.Equal(1, run.Count("[sound] SFX doorClose"));
    }

    [Fact]
    public void Job13_TheEndSavesProgressAndLoadsTheNextLevel()
    {
        // The saved count starts at 0; stepping onto the end loads LevelT2 and raises the count to
        // 1.
        Run run = Run.Level("#PE#", "#PE#", "#PE#");
        PlayerPrefs.SetInt("LevelCompleted", 0);
        run.Do("d", "wait 0.3");
        Assert.Equal("LevelT2", run.Scene);
        Assert.Equal(1, run.Count("[sound] CFX endLevel"));
        // Only the line's prefix is matched, so any time value passes.
        Assert.Equal(1, run.Count("[analytics] LVL_Clear Level=LevelT1, Moves=0, Time="));
        // "k" moves on to LevelT3; the rule tests show it writes no progress, so the saved 1 comes
        // from clearing LevelT1.
        run.Do("k", "wait 0.3");
        Assert.Equal("LevelT3", run.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelCompleted"));
    }

    [Fact]
    public void Job14_PauseFreezesTimeAndItsMenuResumesQuitsOrLeaves()
    {
        Run run = Run.Level("#P.#");
        // Each "p" toggles the pause panel along with timeScale between 0 and 1.
        run.Do("p");
        Assert.True(Run.Find("PausePanel") && Time.timeScale == 0f);
        run.Do("p");
        Assert.False(Run.Find("PausePanel"));
        Assert.Equal(1f, Time.timeScale);
        run.Do("p", "click Resume");
        Assert.Equal(1f, Time.timeScale);
        // Quit swaps the pause panel for a confirmation and keeps time frozen; No swaps back, and
        // Menu loads MainMenu and must restore timeScale 1.
        run.Do("p", "click Quit");
        Assert.True(Run.Find("PauseConfirm") && !Run.Find("PausePanel") && Time.timeScale == 0f);
        run.Do("click No");
        Assert.True(Run.Find("PausePanel") && !Run.Find("PauseConfirm"));
        run.Do("click Menu");
        Assert.Equal("MainMenu", run.Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job15_OneAudioManagerPlaysMenuSoundsAndChangesMusic()
    {
        Run run = Run.Menu();
        // Clearing the log drops the startup sounds, so the counts below cover only this test's
        // actions.
        run.Clear();
        run.Do("select Options");
        Assert.Equal(1, run.Count("[sound] SFX buttonHover"));
        // After two scene changes there is still one AudioManager; the two clicks are Play and
        // Menu, and each scene change switches the music once.
        run.Do("click Play", "p", "click Menu");
        Assert.Single(GameObject.FindObjectsOfType<AudioManager>());
        Assert.Equal(2, run.Count("[sound] SFX buttonClicked"));
        Assert.Equal(1, run.Count("[sound] BGM gameMusic"));
        Assert.Equal(1, run.Count("[sound] BGM menuMusic"));
        // Moving a slider plays scrollDrag.
        run.Do("click Options", "slider BGMSlider 0.5");
        Assert.Equal(1, run.Count("[sound] SFX scrollDrag"));
    }

    [Fact]
    public void Job16_OptionsSlidersSetSavedVolumesThatSliderVolumeKeeps()
    {
        Run run = Run.Menu();
        // The SFX slider sets both the SFX and CFX sources; both values go to PlayerPrefs and, on
        // reopening Options, back into the sliders and SliderVolume's static fields.
        run.Do("click Options", "slider BGMSlider 0.3", "slider SFXSlider 0.6");
        Assert.Equal(0.3f, Run.Get<AudioSource>("BGM").volume);
        Assert.Equal((0.6f, 0.6f), (Run.Get<AudioSource>("SFX").volume, Run.Get<AudioSource>("CFX").volume));
        Assert.Equal((0.3f, 0.6f), (PlayerPrefs.GetFloat("BGM"), PlayerPrefs.GetFloat("SFX")));
        run.Do("click Back", "click Options");
        Assert.Equal((0.3f, 0.6f), (Run.Get<Slider>("BGMSlider").value, Run.Get<Slider>("SFXSlider").value));
        Assert.Equal((0.3f, 0.6f), (SliderVolume.volume, SliderVolume.sfxVolume));
    }

    [Fact]
    public void Job17_APanelSelectsItsFirstButtonThenTheLastSelectedOne()
    {
        Run run = Run.Menu();
        // A panel first selects its first button, Play; submitting Quit moves selection to Yes,
        // and closing with No returns it to Quit, the main panel's last selected button.
        Assert.Equal("Play", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        run.Do("select Quit", "submit");
        Assert.Equal("Yes", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        run.Do("select No", "submit");
        Assert.Equal("Quit", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void Job18_AHintShowsInItsZoneUntilItsDoorOpens()
    {
        // The map's second line carries the hint text; two steps bring the player into the hint
        // zone at column 3.
        Run run = Run.Level("#P.TK.D.#\nhint: Take the key");
        run.Do("d", "d");
        Assert.True(Run.Find("HintText") && Run.Find("Pointer"));
        Assert.Equal("Take the key", Run.Get<Text>("HintText").text);
        // The next step takes the key at column 4 and opens the door, which hides hint and
        // pointer; stepping back into the zone does not bring them back.
        run.Do("d");
        Assert.False(Run.Find("HintText") || Run.Find("Pointer"));
        run.Do("a");
        Assert.False(Run.Find("HintText"));
    }

    [Fact]
    public void Job19_OnePfxManagerPlaysEffectsByIndexOrName()
    {
        Run run = Run.Level("#P.#", "#P.#");
        // Cleared so the counts see only these two calls.
        run.Clear();
        // TIMEMOVE and index 2 give the same logged effect, Pfx2; the third argument marks the
        // effect as looping.
        PfxManager.instance.PlayPfx(PfxManager.Pfx.TIMEMOVE, new Vector3(2, 3, 0));
        PfxManager.instance.PlayPfx(4, Vector3.zero, true);
        Assert.Equal(1, run.Count("[effect] Pfx2(Clone) at (2, 3)"));
        Assert.Equal(1, run.Count("[effect] Pfx4(Clone) at (0, 0), looping"));
        // After the next level loads there is still one PfxManager.
        run.Do("k", "wait 0.5");
        Assert.Single(GameObject.FindObjectsOfType<PfxManager>());
    }

    [Fact]
    public void Job20_TheBackgroundIsScaledToTheCameraWidth()
    {
        Run.Level("#P.#");
        // The expected width scale is about 1.7778, checked to four decimals.
        Assert.Equal(2 * 5 * (16f / 9f) / 10f, Run.Find("Background").transform.localScale.x, 4);
    }

    [Fact]
    public void Job21_TiledPartsWork()
    {
        Run run = Run.Level("#P.#");
        // GetOrAddComponent returns the TileLayer already on Map instead of adding a second one.
        Assert.Same(Run.Get<TileLayer>("Map"), Run.Find("Map").GetOrAddComponent<TileLayer>());
        GameObject tile = new GameObject("Tile");
        // The tile stays inactive while its components are configured, so their startup code runs
        // with these values once it is activated.
        tile.SetActive(false);
        MeshRenderer mesh = tile.AddComponent<MeshRenderer>();
        TileAnimator anim = tile.AddComponent<TileAnimator>();
        (anim.StartTime, anim.Duration, anim.TotalAnimationTime) = (0.5f, 0.25f, 1f);
        tile.AddComponent<GPUInstancing>().Opacity = 0.4f;
        tile.SetActive(true);
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        mesh.GetPropertyBlock(block);
        // The opacity reaches the renderer as the alpha of _Color in its property block.
        Assert.Equal(0.4f, block.GetColor("_Color").a);
        // With StartTime 0.5, Duration 0.25 and a 1 s cycle, the tile is hidden at 0.3 s and shown
        // at 0.6 s, inside the 0.5 to 0.75 window.
        run.Do("wait 0.3");
        Assert.False(mesh.enabled);
        run.Do("wait 0.3");
        Assert.True(mesh.enabled);
        new GameObject("Importer").AddComponent<ImportBehaviour>();
        run.Do("wait 0.1");
        // Adding an ImportBehaviour logs six errors that start with the same text.
        Assert.Equal(6, run.Count("[error] ImportBehaviour based on"));
    }
}
