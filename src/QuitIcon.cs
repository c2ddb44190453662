/*
 * Icon that quits the application when activated.
 */
using UnityEngine;

public class QuitIcon : Icon {

    public override void Activate() {
        Application.Quit();
    }
}
