/*
 * Icon that toggles the pause state of its parent LevelGUI when activated.
 */
using UnityEngine;

public class UnpauseIcon : Icon
{
    public override void Activate()
    {
        GetComponentInParent<LevelGUI>().ChangePauseState();
    }
}
