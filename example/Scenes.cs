// The start: does the engine's part and no more. In place of the engine's scene files it builds, in
// code, the Menu and Level scenes, the prefabs and the levels that the scripts expect, with blank
// placeholder art and sounds; then it feeds keys typed on standard input and prints what is on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes {
    /// <summary>Keys as the engine's input settings would map them: a button, and its axis value.</summary>
    static readonly Dictionary<string, (string button, float value)> keys = new Dictionary<string, (string, float)> {
        ["left"] = ("Horizontal", -1), ["right"] = ("Horizontal", 1), ["down"] = ("Vertical", -1), ["up"] = ("Vertical", 1),
        ["space"] = ("Jump", 1), ["enter"] = ("Validate", 1), ["escape"] = ("Back", 1),
        ["1"] = ("ShapeShift_Square", 1), ["2"] = ("ShapeShift_Rectangle", 1),
        ["3"] = ("ShapeShift_Triangle", 1), ["4"] = ("ShapeShift_Circle", 1)
    };

    public static void Main(string[] args) {
        Setup(args.Length > 0 ? args[0] : "Data");
        Console.WriteLine(Run(""));
        string line;
        while (!Engine.Quitting && (line = Console.ReadLine()) != null) Console.WriteLine(Run(line));
    }

    /// <summary>
    /// Key names and, last, an optional count of frames: the keys are held that many frames and
    /// pressed on the first. Returns the status line.
    /// </summary>
    public static string Run(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        if (words.Count > 0 && int.TryParse(words[^1], out var count)) {
            frames = count;
            words.RemoveAt(words.Count - 1);
        }
        var held = new Dictionary<string, float>();
        foreach (var word in words) {
            if (!keys.TryGetValue(word, out var key)) return "unknown key " + word;
            held[key.button] = key.value;
        }
        for (int i = 0; i < frames && !Engine.Quitting; i++) Engine.Frame(held, i == 0);
        return Status();
    }

    /// <summary>
    /// The active scene; each open menu's icons, highlighted in [brackets], greyed in (parentheses);
    /// in a level its id and name, GUI text, life, player, shapes, pause and camera.
    /// </summary>
    public static string Status() {
        var status = SceneManager.GetActiveScene().name;
        foreach (var menu in Engine.All<Menu>())
            status += " | menu" + string.Concat(Engine.All<Icon>().Where(i => i.GetComponentInParent<Menu>() == menu).Select(i => {
                var label = i.GetComponentInChildren<Text>()?.text ?? i.gameObject.name;
                var shade = i.GetComponent<CanvasRenderer>().color.r;
                return shade == 0.8f ? " [" + label + "]" : shade == 0.5f ? " (" + label + ")" : " " + label;
            }));
        var gui = Object.FindObjectOfType<LevelGUI>();
        if (gui == null) return status;
        var loader = Object.FindObjectOfType<LevelLoader>();
        var player = Object.FindObjectOfType<Player>();
        return status + $" | level {loader.levelId} {gui.stageName.text} | text " + (gui.text.alpha > 0 ? $"\"{gui.text.text}\"" : "faded")
            + $" | life {gui.life.text} | player {(player == null ? "none" : player.transform.position)}"
            + $" | shapes {Engine.All<DiesWhenOutOfScreen>().Count()} | {(gui.paused ? "paused" : "running")}"
            + $" | camera {loader.transform.position} size {loader.camera.orthographicSize:0.00}";
    }

    /// <summary>Starts afresh and loads the Menu scene; the save goes to dataPath/Saves/save.bsv.</summary>
    public static void Setup(string dataPath) {
        Engine.Reset();
        Application.dataPath = dataPath;
        var blank = new Sprite();

        var main = NewMenu("Main menu");
        var select = NewMenu("Level select");
        var end = NewMenu("End menu");
        var pause = NewMenu("Pause menu");
        AddIcon<MenuIcon>(main, "Play").target = select;
        AddIcon<QuitIcon>(main, "Quit");
        AddIcon<MenuIcon>(end, "Menu").target = main;
        AddIcon<QuitIcon>(end, "Quit");
        AddIcon<UnpauseIcon>(pause, "Resume");
        AddIcon<ChangeSceneIcon>(pause, "Restart");
        AddIcon<ChangeSceneIcon>(pause, "Menu").toMenu = true;
        select.previous = main;
        var grid = select.gameObject.AddComponent<LevelMenu>();
        grid.width = 3;
        grid.height = 2;
        grid.sprites = new[] { blank };
        grid.levelBlockPrefab = new GameObject("Level", null, true);
        grid.levelBlockPrefab.AddComponent<LevelIcon>();
        grid.levelBlockPrefab.AddComponent<CanvasRenderer>();
        grid.levelBlockPrefab.AddComponent<Image>();
        new GameObject("Number", grid.levelBlockPrefab).AddComponent<Text>();

        var player = new GameObject("Player", null, true) { tag = "Player" };
        player.AddComponent<SpriteRenderer>();
        var body = player.AddComponent<Rigidbody2D>();
        var box = player.AddComponent<Collider2D>();
        box.size = new Vector2(0.25f, 0.25f);
        var walker = player.AddComponent<Player>();
        (walker.rigidBody, walker.collider2, walker.jumpPower, walker.movePower, walker.stickyness) = (body, box, 6, 4, 1);
        var shift = player.AddComponent<ShapeShift>();
        shift.square = Shape("Square", 0.25f, false);
        shift.rectangle = Shape("Rectangle", 1.28f, false);
        shift.triangle = Shape("Triangle", 0.25f, true);
        shift.circle = Shape("Circle", 0.25f, true);

        var tiles = new List<GameObject> { TilePrefab("Block", "Solid", blank), TilePrefab("Exit", "Exit", null), TilePrefab("Spikes", "Solid", blank) };
        tiles[1].GetComponent<Collider2D>().isTrigger = true;
        tiles[2].AddComponent<Harmfull>();
        var levels = new LevelsHolder {
            levelHolders = new[] {
                new LevelHolder { levelName = "First steps", text = "Walk right to the exit", life = 3, shapeLimit = 0, chunck = 8, tiles = tiles,
                    tilemap = new[] {
                        1, 0, 0, 0, 0, 0, 0, 1,
                        1, 0, 0, 0, 0, 0, 2, 1,
                        1, 1, 1, 1, 1, 1, 1, 1 } },
                new LevelHolder { levelName = "The gap", text = "Bridge the spikes with a rectangle", life = 5, shapeLimit = 3, chunck = 10, tiles = tiles,
                    tilemap = new[] {
                        1, 0, 0, 0, 0, 0, 0, 0, 0, 1,
                        1, 0, 0, 0, 0, 0, 0, 0, 2, 1,
                        1, 1, 1, 1, 0, 0, 1, 1, 1, 1,
                        0, 0, 0, 1, 0, 0, 1, 0, 0, 0,
                        0, 0, 0, 1, 3, 0, 1, 0, 0, 0 } }
            }
        };

        Engine.Register("Menu", () => {
            var camera = new GameObject("Main Camera");
            camera.AddComponent<Camera>();
            var sound = camera.AddComponent<SoundHandler>();
            sound.musics = Sounds("Menu", "Level");
            sound.soundEffects = Sounds("Jump", "ShapeShift");
            var loader = camera.AddComponent<LevelLoader>();
            (loader.levels, loader.levelId) = (levels, -1);
            var handler = camera.AddComponent<GameHandler>();
            (handler.stageMenu, handler.endMenu) = (select, end);
            Object.Instantiate(main).transform.SetParent(new GameObject("MenuCanvas").transform);
        });
        Engine.Register("Level", () => {
            var gui = new GameObject("LevelGUI").AddComponent<LevelGUI>();
            gui.stageName = new GameObject("Stage name", gui.gameObject).AddComponent<Text>();
            gui.text = new GameObject("Text", gui.gameObject).AddComponent<Text>();
            gui.life = new GameObject("Life", gui.gameObject).AddComponent<Text>();
            gui.pauseMenu = pause.gameObject;
            var spawner = new GameObject("Spawner");
            spawner.transform.position = new Vector3(1.92f, 5);
            spawner.AddComponent<Spawner>().player = player;
        });
        Engine.Load("Menu");
    }

    static Menu NewMenu(string name) {
        var menu = new GameObject(name, null, true).AddComponent<Menu>();
        (menu.icons, menu.jump) = (new Icon[0], -1);
        return menu;
    }

    static T AddIcon<T>(Menu menu, string name) where T : Icon, new() {
        var icon = new GameObject(name, menu.gameObject);
        icon.AddComponent<CanvasRenderer>();
        menu.icons = menu.icons.Append(icon.AddComponent<T>()).ToArray();
        return (T) menu.icons[^1];
    }

    /// <summary>The same size as the grown player; ShapeShift stretches the rectangle to its gap.</summary>
    static GameObject Shape(string name, float width, bool falls) {
        var shape = new GameObject(name, null, true) { tag = "DefenselessShape" };
        shape.transform.localScale = new Vector3(3.5f, 3.5f, 1);
        shape.AddComponent<SpriteRenderer>();
        shape.AddComponent<Collider2D>().size = new Vector2(width, 0.25f);
        shape.AddComponent<DiesWhenOutOfScreen>();
        if (falls) shape.AddComponent<Rigidbody2D>();
        return shape;
    }

    static GameObject TilePrefab(string name, string tag, Sprite sprite) {
        var tile = new GameObject(name, null, true) { tag = tag };
        tile.AddComponent<Collider2D>().size = new Vector2(1.28f, 1.28f);
        if (sprite != null) tile.AddComponent<Tile>().sprites = new[] { sprite };
        return tile;
    }

    public static SoundHandler.Sound[] Sounds(params string[] names) =>
        names.Select(n => new SoundHandler.Sound { name = n, audio = new AudioClip(n) }).ToArray();
}
