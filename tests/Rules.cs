/*
 * Tests single components built by hand without the scenes: LevelHolder indexing, the GameHandler
 * save round trip and its fallbacks, Menu moves and going back, and SoundHandler playback. TempDir
 * and Capture are shared with Jobs. Handler rebuilds the persistent camera object on a reset
 * engine, and the other tests reset the engine themselves before building objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's engine state is static: one test at a time, each starting afresh.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Rules {
    /// <summary>
    /// A new, uniquely named subfolder on each call.
    /// </summary>
    internal static string TempDir() => Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Console output goes to the returned writer until the next Capture replaces it.
    /// </summary>
    internal static StringWriter Capture() {
        var output = new StringWriter();
        Console.SetOut(output);
        return output;
    }

    /// <summary>The persistent object of the Menu scene, built by hand; GameHandler loads the save on waking.</summary>
    static GameHandler Handler(string dataPath) {
        // The reset clears objects from earlier tests; dataPath is set before GameHandler is
        // added, so its load reads from this folder.
        Engine.Reset();
        Application.dataPath = dataPath;
        var camera = new GameObject("Main Camera");
        var sound = camera.AddComponent<SoundHandler>();
        sound.musics = Scenes.Sounds("Menu", "Level");
        sound.soundEffects = Scenes.Sounds("Jump");
        camera.AddComponent<LevelLoader>();
        return camera.AddComponent<GameHandler>();
    }

    [Fact]
    public void LevelHolderIndexesColumnPlusRowTimesWidth() {
        // A chunck of 3 with 6 tiles gives width 3 and height 2; (2, 1) maps to 2 + 1 * 3 = 5.
        var level = new LevelHolder { chunck = 3, tilemap = new int[6] };
        level.SetTilemap(2, 1, 7);
        Assert.Equal((3, 2), (level.width, level.height));
        Assert.Equal(7, level.tilemap[5]);
        Assert.Equal(7, level.GetTilemap(2, 1));
        Assert.Equal(0, new LevelHolder().height);
    }

    [Fact]
    public void SaveDataRoundTripsLevelAndShifts() {
        var dir = TempDir();
        var handler = Handler(dir);
        handler.levelReached = 3;
        // Per the expected JSON, index 0 counts squares and index 3 counts circles.
        GameHandler.Shifted(0);
        GameHandler.Shifted(3);
        GameHandler.Shifted(3);
        GameHandler.Shifted(4);
        handler.SaveData();
        var saved = File.ReadAllText(dir + "/Saves/save.bsv");

        // The new handler reads the file on waking; deleting it and saving again writes only what
        // was loaded, so equal files prove the round trip.
        handler = Handler(dir);
        File.Delete(dir + "/Saves/save.bsv");
        handler.SaveData();

        Assert.Equal(3, handler.levelReached);
        Assert.Contains("\"squareShifts\":1,\"rectangleShifts\":0,\"triangleShifts\":0,\"circleShifts\":2", saved);
        Assert.Equal(saved, File.ReadAllText(dir + "/Saves/save.bsv"));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("{ not json")]
    [InlineData("null")]
    public void LoadDataFallsBackToDefaults(string save) {
        var dir = TempDir();
        var handler = Handler(dir);
        handler.levelReached = 4;
        GameHandler.Shifted(1);
        Directory.CreateDirectory(dir + "/Saves");
        if (save != null) File.WriteAllText(dir + "/Saves/save.bsv", save);

        handler.LoadData();
        handler.SaveData();

        // Matching a fresh Data shows that the level 4 and the shift set above were reset by
        // LoadData.
        Assert.Equal(JsonUtility.ToJson(new Data()), File.ReadAllText(dir + "/Saves/save.bsv"));
    }

    [Fact]
    public void MenuMovesByOneAndByJumpWithItsWrapRulesAndGoesBack() {
        Engine.Reset();
        var canvas = new GameObject("Canvas");
        var previous = new GameObject("Previous", null, true).AddComponent<Menu>();
        previous.icons = new Icon[0];
        var menu = new GameObject("Grid", canvas).AddComponent<Menu>();
        menu.previous = previous;
        // With a jump of -3, down (-1) moves by +3: from 0 to 3; from 3 it reaches 6, clamped to
        // 4; from 4 it lands on 2.
        menu.jump = -3;
        menu.icons = new Icon[5];
        for (int i = 0; i < 5; i++) {
            var icon = new GameObject("Icon", menu.gameObject);
            icon.AddComponent<CanvasRenderer>();
            menu.icons[i] = icon.AddComponent<QuitIcon>();
        }

        // Left from the first wraps to the last, right from the last to the first; down past the end
        // clamps to the last, then wraps from it; up from the first row stays in its column.
        var moves = new[] { ("Horizontal", -1f, 4), ("Horizontal", 1f, 0), ("Vertical", -1f, 3), ("Vertical", -1f, 4),
            ("Vertical", -1f, 2), ("Vertical", 1f, 2), ("Horizontal", 1f, 3), ("Vertical", 1f, 0) };
        foreach (var (axis, value, expected) in moves) {
            // One frame for each move, with only that axis set.
            Engine.Frame(new Dictionary<string, float> { [axis] = value });
            Assert.Equal(expected, menu.curIcon);
        }
        Engine.Frame(new Dictionary<string, float> { ["Back"] = 1 });

        // Back closes the grid, and the previous menu is opened again under the canvas.
        var open = Assert.Single(Engine.All<Menu>());
        Assert.Equal("Previous", open.gameObject.name);
        Assert.Same(canvas.transform, open.transform.parent);
    }

    [Fact]
    public void SoundHandlerRestartsMusicOnlyOnANewTrackAndOverlapsEffects() {
        var output = Capture();
        Handler(TempDir());
        SoundHandler.instance.PlayMusic("Menu");
        SoundHandler.instance.PlayMusic("Level");
        SoundHandler.instance.PlayEffect("Jump");
        SoundHandler.instance.PlayEffect("Bell");
        SoundHandler.instance.PlayEffect("Jump");

        Assert.Equal(new[] { "Sound: Menu", "Sound: Level", "Sound: Jump", "No Sound of name Bell was found", "Sound: Jump" },
            output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        // The second jump takes the next effect source and leaves the first one playing.
        Assert.Equal(2, Engine.All<AudioSource>().Count(s => s.clip?.name == "Jump"));
    }
}
