/*
 * Icon that opens its target menu next to the menu that contains it.
 */
using UnityEngine;

public class MenuIcon : Icon {
    public Menu target;

    public override void Activate() {
        GetComponentInParent<Menu>().Open(target);
    }
}
