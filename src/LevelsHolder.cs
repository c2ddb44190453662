/*
 * Asset listing the levels in play order; LevelLoader indexes it with levelId - 1.
 */
using UnityEngine;

[System.Serializable]
public class LevelsHolder : ScriptableObject {
    public LevelHolder[] levelHolders;
}
