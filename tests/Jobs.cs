/*
 * Drives the game end to end through Scenes.Run, which takes one typed input line and returns the
 * status of the open scene. Each test asserts on parts of that status, on console output from
 * Rules.Capture, on objects found in the scene, or on the save file. Setup writes a save with the
 * reached level before Scenes.Setup starts the game. Play builds on Setup to open the level
 * select, step to the wanted level and enter it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>One test a job, through the scenes that example/ builds and keys typed as a player would.</summary>
public class Jobs {
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own fresh temporary folder.
    /// </summary>
    readonly string dir = Rules.TempDir();
    /// <summary>
    /// The path Setup writes and the tests read back to check the saved level and shift counts.
    /// </summary>
    string save => dir + "/Saves/save.bsv";

    /// <summary>
    /// Lines go to Scenes.Run in order and only the last status is kept; with no lines the result
    /// is null.
    /// </summary>
    static string Run(params string[] lines) {
        string status = null;
        foreach (var line in lines) status = Scenes.Run(line);
        return status;
    }

    /// <summary>
    /// The save must exist before Scenes.Setup, because startup reads it; Setup(2) writes
    /// {"level":2}, which the start test sees as levelReached 2.
    /// </summary>
    void Setup(int levelReached) {
        Directory.CreateDirectory(dir + "/Saves");
        File.WriteAllText(save, "{\"level\":" + levelReached + "}");
        Scenes.Setup(dir);
    }

    /// <summary>Chooses the level in the level select; the player has spawned and landed.</summary>
    string Play(int level) {
        // Writing the level as reached unlocks it in the level select; the loop sends level minus
        // one "right" lines, so Play(1) sends none.
        Setup(level);
        Run("enter", "");
        for (int i = 1; i < level; i++) Run("right");
        return Run("enter", "90");
    }

    /// <summary>
    /// Looked up again on each use, so it reads the current player after a respawn; only used while
    /// a player exists.
    /// </summary>
    static Vector3 PlayerAt => Object.FindObjectOfType<Player>().transform.position;

    [Fact]
    public void StartShowsTheMainMenuPlaysItsMusicAndReadsTheSave() {
        // Capture comes before Setup so the menu music started at startup is recorded.
        var output = Rules.Capture();
        Setup(2);
        Assert.Equal("Menu | menu [Play] Quit", Run(""));
        Assert.Equal("Sound: Menu", output.ToString().Trim());
        Assert.Equal(2, GameHandler.instance.levelReached);
    }

    [Fact]
    public void MenusMoveTheHighlightOpenTheLevelSelectAndGoBack() {
        Scenes.Setup(dir);
        Assert.Equal("Menu | menu Play [Quit]", Run("", "down"));
        Assert.Equal("Menu | menu [Play] Quit", Run("up"));
        Assert.Equal("Menu | menu [1] (2) (3) (4) (5) (6)", Run("enter", ""));
        Assert.Equal("Menu | menu [Play] Quit", Run("escape", ""));
    }

    [Fact]
    public void LevelSelectOffersTheReachedLevelsAndLoadsTheChosenOne() {
        Setup(2);
        Assert.Equal("Menu | menu [1] 2 (3) (4) (5) (6)", Run("enter", ""));
        Assert.Equal("Menu | menu [1] 2 (3) (4) (5) (6)", Run("right", "right"));
        // The two earlier "right" lines leave the highlight on 1; this later "right" with "enter"
        // loads level 2.
        Assert.StartsWith("Level | level 2 The gap |", Run("right", "enter", "3"));

        // A data folder that can't be written loses the save, not the level.
        var file = Path.GetTempFileName();
        // A temporary file, not a folder, is given as the data path, so no Saves folder can be
        // made under it.
        Scenes.Setup(file);
        Assert.StartsWith("Level | level 1 First steps |", Run("enter", "", "enter", "3"));
    }

    [Fact]
    public void LevelStandsItsTilesShowsItsGuiFramesItAndFadesTheText() {
        var status = Play(1);
        // Every 2D collider except the player's belongs to a level tile.
        var tiles = Engine.All<Collider2D>().Where(c => !c.CompareTag("Player")).ToList();

        Assert.Equal(13, tiles.Count);
        Assert.Contains(tiles, t => t.CompareTag("Exit") && t.transform.position.ToString() == "(8.32, 1.92)");
        Assert.Contains(tiles, t => t.CompareTag("Solid") && t.transform.position.ToString() == "(0.64, 3.20)");
        Assert.StartsWith("Level | level 1 First steps | text \"Walk right to the exit\" | life 2 |", status);
        Assert.EndsWith("| camera (5.12, 1.92) size 2.88", status);
        Assert.Contains("| text \"Walk right to the exit\" |", Run("500"));
        Assert.Contains("| text faded |", Run("15"));
    }

    [Fact]
    public void LivesCountDownFromTheFirstSpawnAndTheLastDeathReloads() {
        Setup(1);
        Run("enter", "");
        // Before the first spawn the count is still 3 and no player exists.
        Assert.Contains("| life 3 | player none |", Run("enter", "31"));
        // The first spawn takes a life, leaving 2, at (1.92, 5.00).
        Assert.Contains("| life 2 | player (1.92, 5.00) |", Run("1"));
        Assert.Contains("| life 1 |", Run("60", "1 1", "40"));
        Assert.Contains("| life 0 |", Run("1 1", "40"));
        // The death after life 0 reloads the level: lives back to 3, no player and no shapes.
        Assert.Contains("| life 3 | player none | shapes 0 |", Run("1 1", "70"));
    }

    [Fact]
    public void PlayerWalksJumpsFromTheGroundOnlyStopsAtWallsAndDiesOffTheMap() {
        Play(1);
        Assert.Equal("(1.92, 1.72)", PlayerAt.ToString());
        var output = Rules.Capture();
        Run("right 15");
        Assert.Equal("(2.85, 1.72)", PlayerAt.ToString());
        Run("space 10");
        Assert.True(PlayerAt.y > 2.3f, PlayerAt.ToString());
        Run("space 60", "left 60");
        // Two "space" lines give one jump sound, because the second comes while the player is off
        // the ground.
        Assert.Single(Regex.Matches(output.ToString(), "Sound: Jump"));
        // Walking left stops at 1.72 at a wall, however long the key is held.
        Assert.Equal("(1.72, 1.72)", PlayerAt.ToString());

        Play(2);
        // Walking right on level 2 falls off the map and removes the player.
        Assert.Contains("| life 4 | player none |", Run("right 150", "90"));
        Assert.Contains("| life 3 |", Run("30", "60"));
        Run("right 56", "right 30", "4 1");
        // The shape left by "4 1" is counted, then removed once it leaves the screen.
        Assert.Contains("| shapes 1 |", Run("150"));
        Assert.Contains("| shapes 0 |", Run("60"));
    }

    [Fact]
    public void ShapeKeysWithinTheLimitLeaveTheShapeRespawnAndCountTheShift() {
        Play(1);
        var player = Object.FindObjectOfType<Player>();
        var (at, color) = (player.transform.position, player.GetComponent<SpriteRenderer>().color);
        // On level 1 the "2" key leaves no shape, while "1" does.
        Assert.Contains("| shapes 0 |", Run("2 1"));
        Assert.Contains("| player none | shapes 1 |", Run("1 1"));
        var square = Assert.Single(Engine.All<DiesWhenOutOfScreen>());
        // The square takes the player's place and color.
        Assert.Equal((at, color), (square.transform.position, square.GetComponent<SpriteRenderer>().color));
        Assert.Contains("| life 1 | player (", Run("30"));
        GameHandler.instance.SaveData();
        // The shift is in the file only after SaveData.
        Assert.Contains("\"squareShifts\":1", File.ReadAllText(save));

        Play(2);
        Run("right 56", "20", "2 1");
        var rectangle = Assert.Single(Engine.All<DiesWhenOutOfScreen>()).transform;
        // On level 2 the rectangle sits at x 6.4 and is two units wide.
        Assert.Equal(6.4f, rectangle.position.x, 2);
        Assert.Equal(2f, rectangle.localScale.x, 2);
    }

    [Fact]
    public void SpikesKillThePlayerAndDestroyShapes() {
        Play(2);
        Assert.Contains("| life 4 | player none |", Run("right 56", "50"));
        Assert.Contains("| life 3 | player (", Run("40"));
        // The triangle from "3 1" counts as a shape until spikes destroy it.
        Assert.Contains("| shapes 1 |", Run("60", "right 56", "20", "3 1"));
        Assert.Contains("| shapes 0 |", Run("60"));
    }

    [Fact]
    public void ExitsUnlockSaveAndLoadTheNextLevelAndTheLastOpensTheEndMenu() {
        Play(1);
        Run("right 90");
        // The reached level is saved as soon as the exit is touched, before the next level loads.
        Assert.Contains("\"level\":2", File.ReadAllText(save));
        Assert.StartsWith("Level | level 2 The gap |", Run("130"));
        Run("right 56", "20", "2 1", "60", "right 60", "right space 30", "right 60");
        Assert.Equal("Menu | menu [Menu] Quit", Run("200"));
    }

    [Fact]
    public void PauseStopsTimeAndItsMenuResumesRestartsOrLeaves() {
        Play(1);
        var paused = Run("space 5", "escape", "");
        Assert.Contains("| menu [Resume] Restart Menu |", paused);
        Assert.Contains("| paused |", paused);
        // Thirty more frames return the same status, because time is stopped.
        Assert.Equal(paused, Run("30"));
        Assert.Contains("Level | level 1 First steps |", Run("escape"));
        Assert.Contains("| running |", Run("escape", "", "enter"));
        // Restart reloads level 1 with full lives and no player yet.
        Assert.Contains("| life 3 | player none |", Run("escape", "", "down", "enter", "3"));
        Assert.Equal("Menu | menu [1] (2) (3) (4) (5) (6)", Run("escape", "", "up", "enter", "3"));

        // Leaving during the wait after an exit is dropped: the next level still loads.
        Play(1);
        Assert.StartsWith("Level | level 2 The gap |", Run("right 90", "escape", "", "up", "enter", "130"));
    }

    [Fact]
    public void QuitInTheMainMenuEndsTheProgram() {
        var output = Rules.Capture();
        // "jump" is not a key; the trailing "up" is never answered because Quit ends the program
        // first.
        Console.SetIn(new StringReader("jump\ndown\nenter\nup\n"));
        Scenes.Main(new[] { dir });
        Assert.Equal(new[] { "Sound: Menu", "Menu | menu [Play] Quit", "unknown key jump", "Menu | menu Play [Quit]", "Menu" },
            output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
