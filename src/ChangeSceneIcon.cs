/*
 * Menu icon that locks pausing, then asks the shared GameHandler to load either the menu scene or
 * the level scene.
 */
using UnityEngine;

public class ChangeSceneIcon : Icon {
    public bool toMenu;

    public override void Activate() {
        GetComponentInParent<LevelGUI>().PreventPause();

        if (toMenu) {
            GameHandler.instance.LoadMenu();
        }
        else {
            GameHandler.instance.LoadScene();
        }
    }
}
