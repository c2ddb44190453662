/*
 * Persistent singleton that drives scene flow and saved progress. Every scene load goes through
 * LoadSceneEnumerator, which saves, waits, loads the scene asynchronously and then calls
 * StartLevel; the levelLoading flag discards further requests until that finishes. The
 * LevelLoader's levelId doubles as scene state: positive ids are levels, -1 means the stage menu
 * and -4 the end menu. LevelSucess advances the id and loads either the next level or the finish
 * menu, while Shifted counts shape changes that LoadData and SaveData keep in a JSON file.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameHandler : MonoBehaviour {
    public int levelReached = 1;

    public static GameHandler instance;

    private LevelLoader levelLoader;
    private int[] shifts = new int[4];

    private bool _exiting;

    private bool levelLoading = false;

    public Menu stageMenu;
    public Menu endMenu;

    public static bool exiting {
        get { return instance._exiting; }
    }

    /// <summary>
    /// True for a positive level id; the menu states use ids of 0 or below.
    /// </summary>
    public bool isLevel {
        get { return levelLoader.levelId > 0; }
    }

    /// <summary>
    /// Runs once, from the Awake of the first instance; a positive starting id is reset to 1 and
    /// that level is built in the scene already loaded.
    /// </summary>
    void LaunchGame() {
        SoundHandler.instance.PlayMusic(isLevel ? "Level" : "Menu");

        LoadData();

        if (isLevel) {
            levelLoader.levelId = 1;
            levelLoader.LoadLevel();
        }
    }

    void Awake() {
        // Any later GameHandler destroys its own object, so instance stays the first one, which
        // DontDestroyOnLoad keeps across scene loads.
        if (instance != null) {
            Destroy(gameObject);
        }
        else {
            instance = this;
            levelLoader = GetComponent<LevelLoader>();
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(this);
            LaunchGame();
        }
    }

    /// <summary>
    /// Runs after each async scene load completes; clearing both flags lets new transitions and a
    /// new LevelSucess be accepted.
    /// </summary>
    void StartLevel() {
        levelLoading = false;
        _exiting = false;

        SoundHandler.instance.PlayMusic(isLevel ? "Level" : "Menu");

        if (!isLevel) {
            GameObject canvasObj = GameObject.Find("MenuCanvas");
            Menu menu = canvasObj.GetComponentInChildren<Menu>();

            // Ids below -3 (the -4 set by LoadFinish) open the end menu, and any other
            // non-positive id opens the stage menu. The new menu is opened as a sibling of the
            // placeholder found under MenuCanvas, and the placeholder is then destroyed.
            if (levelLoader.levelId < -3) menu.Open(endMenu);
            else menu.Open(stageMenu);

            Destroy(menu.gameObject);

            return;
        }

        // In the level scene the tiles for the current id are built; LoadLevel itself sends an id
        // past the last level to LoadFinish.
        levelLoader.LoadLevel();
    }

    public void LevelSucess() {
        // The exit trigger counts only once per level, because _exiting is cleared only by
        // StartLevel after the next scene load.
        if (_exiting == true) {
            return;
        }

        _exiting = true;

        levelLoader.levelId++;

        // Example: finishing level 3 with levelReached 3 sets levelId to 4 and levelReached to 4,
        // which unlocks one more icon in the level menu.
        if (levelLoader.levelId > levelReached) levelReached++;

        // Check is true while the new id still names a level; past the last one, the finish menu
        // loads after 3 seconds instead.
        if (levelLoader.Check()) {
            LoadScene(2f);
        }
        else {
            LoadFinish();
        }
    }

    public void LoadFinish() {
        // -4 is the end-menu marker that StartLevel reads.
        levelLoader.levelId = -4;
        StartCoroutine(LoadSceneEnumerator("Menu", 3));
    }

    public void LoadMenu(float wait = 0f) {
        // A transition already under way keeps its level id; this request is dropped with it.
        if (levelLoading) return;

        levelLoader.levelId = -1;
        StartCoroutine(LoadSceneEnumerator("Menu", wait));
    }

    public void LoadScene(float wait = 0f) {
        LoadScene("Level", wait);
    }

    /// <summary>
    /// Used by the level menu to jump straight to a chosen level number.
    /// </summary>
    public void LoadScene(int id, float wait) {
        levelLoader.levelId = id;
        LoadScene("Level", wait);
    }

    public void LoadScene(string sceneName, float wait = 0) {
        StartCoroutine(LoadSceneEnumerator(sceneName, wait));
    }

    IEnumerator LoadSceneEnumerator(string sceneName, float wait) {
        // A request made while another load is running is discarded; levelLoading stays true until
        // StartLevel runs after that scene finishes loading.
        if (levelLoading) {
            yield break;
        }

        levelLoading = true;

        // Progress is written before the wait, so the level just reached is already on disk during
        // the delay.
        SaveData();

        yield return new WaitForSeconds(wait);
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);
        while (!async.isDone) {
            // A yielded plain value only waits one frame, so this polls the load once per frame.
            yield return async.progress;
        }

        StartLevel();
    }

    public static void Shifted(int i) {
        // Index order is square, rectangle, triangle, circle, matching the Data fields; any other
        // index is ignored.
        if (i < 0 || i > 3) return;

        instance.shifts[i]++;
    }

    public void LoadData() {
        // Fields are assigned only after a save is resolved, so an exception anywhere in this try
        // leaves levelReached and the shift counts unchanged.
        try {
            Data save;

            // A missing file, invalid JSON (ArgumentException) or a null result all fall back to a
            // new Data, which is level 1 with zero shifts.
            if (File.Exists(Application.dataPath + "/Saves/save.bsv")) {
                try {
                    save = JsonUtility.FromJson<Data>(File.ReadAllText(Application.dataPath + "/Saves/save.bsv"));
                }
                catch (ArgumentException) {
                    save = new Data();
                }

                if (save == null) {
                    save = new Data();
                }
            }
            else {
                save = new Data();
            }

            levelReached = save.level;
            shifts[0] = save.squareShifts;
            shifts[1] = save.rectangleShifts;
            shifts[2] = save.triangleShifts;
            shifts[3] = save.circleShifts;
        }
        catch (Exception) {}
    }

    /// <summary>
    /// Writes to a Saves folder under Application.dataPath, creating it if needed; a failed write is
    /// printed.
    /// </summary>
    public void SaveData() {
        try {
            if (!Directory.Exists(Application.dataPath + "/Saves")) {
                Directory.CreateDirectory(Application.dataPath + "/Saves");
            }

            // Snapshot of the in-memory counters; the file is rewritten in full each time.
            Data save = new Data();
            save.level = levelReached;
            save.squareShifts = shifts[0];
            save.rectangleShifts = shifts[1];
            save.triangleShifts = shifts[2];
            save.circleShifts = shifts[3];

            File.WriteAllText(Application.dataPath + "/Saves/save.bsv", JsonUtility.ToJson(save));
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
            // A folder that can't be written loses the progress but not the scene transition.
            print("Progress could not be saved: " + e.Message);
        }
    }
}
