/*
 * Level selection icon whose level number is set by LevelMenu and loaded on activation.
 */
using UnityEngine;

public class LevelIcon : Icon {
    [HideInInspector]
    public int level;

    public override void Activate() {
        LevelMenu.StartLevel(level);
    }
}
