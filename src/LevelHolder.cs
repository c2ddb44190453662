/*
 * Level asset with display text, starting life, a shape limit and a tile grid flattened row by row
 * into tilemap.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelHolder : ScriptableObject {
    public string levelName = "Level#";
    public string text = "--*--*--*--";
    public int life = 0;
    public int shapeLimit = 5;


    [HideInInspector]
    public int[] tilemap = new int[0];

    /// <summary>
    /// chunck is the row width: with 12 tiles and chunck 4, height is 3 and cell (1, 2) is at index
    /// 1 + 4 * 2 = 9; a chunck of 0 gives a height of 0.
    /// </summary>
    [HideInInspector] public int chunck = 0;
    public List<GameObject> tiles;

    public int width {
        get { return chunck; }
    }

    public int height {
        get { return chunck > 0 ? tilemap.GetLength(0) / chunck : 0; }
    }

    public int GetTilemap(int i, int j) {
        return tilemap[i + chunck * j];
    }

    public void SetTilemap(int i, int j, int value) {
        tilemap[i + chunck * j] = value;
    }
}
