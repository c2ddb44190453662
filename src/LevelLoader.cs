/*
 * Builds levels from LevelsHolder assets and frames them with the camera. levelId is a 1-based
 * index into levelHolders; Check tells whether it names an existing level, and the life and
 * shape-limit getters index the array without that check. LoadLevel instantiates tiles, fills the
 * HUD and records the grid size that Update uses to fit the camera.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {
    public LevelsHolder levels;

    public int levelId;

    private Vector2 screenBoarder;

    [HideInInspector]
    public Camera camera;

    public void Awake() {
        camera = GetComponent<Camera>();
    }

    void Update() {
        if (Check()) {
            // Tiles are 1.28 units wide, so tiles times 0.64 gives a half extent, and the size
            // takes whichever of height or width over aspect needs more room. Example: a 10x6 grid
            // at aspect 2 gives max(6, 5) * 0.64 = 3.84, centered at (6.4, 3.84).
            camera.orthographicSize = 0.64f * Mathf.Max(screenBoarder.y, screenBoarder.x / camera.aspect);
            gameObject.transform.position = new Vector3(screenBoarder.x * 0.64f, screenBoarder.y * 0.64f, -10f);
        }
    }

    public bool Check() {
        return (levelId > 0 && levelId <= levels.levelHolders.Length);
    }

    public int GetMaxLife() {
        return levels.levelHolders[levelId - 1].life;
    }

    public int GetShapeLimit() {
        return levels.levelHolders[levelId - 1].shapeLimit;
    }

    public void LoadLevel() {
        if (!Check()) {
            // An id past the last level ends the game, while menu ids of 0 or below build nothing.
            if (levelId >= 1) {
                GameHandler.instance.LoadFinish();
            }
            return;
        }

        var lvl = levels.levelHolders[levelId - 1];

        for (int i = 0; i < lvl.width; i++)
            for (int j = 0; j < lvl.height; j++) {
                var id = lvl.GetTilemap(i, j);

                if (id > 0) {
                    // Tile id k uses tiles[k-1] and id 0 stays empty; cell (i, j) lands at the
                    // center of its 1.28 square, with j = 0 as the top row and j = height - 1
                    // centered at y 0.64.
                    Instantiate(lvl.tiles[id - 1], new Vector3(i * 1.28f + 0.64f, (lvl.height - j) * 1.28f - 0.64f), Quaternion.identity);
                }
            }

        var levelGUI = FindObjectOfType<LevelGUI>();
        levelGUI.setName(lvl.levelName);
        levelGUI.setText(lvl.text);
        levelGUI.setLife(lvl.life);

        screenBoarder = new Vector2(lvl.width, lvl.height);
    }
}
