/*
 * Keyboard-driven menu: horizontal input moves the selection by one, vertical input by jump,
 * Validate activates the current icon and destroys this menu, and Back reopens previous. Open
 * instantiates another menu as a sibling at this menu's position, and the caller decides whether
 * the current one is destroyed.
 */
using UnityEngine;

public class Menu : MonoBehaviour {

    public int curIcon = 0;
    public int jump = 0;

    public Icon[] icons;

    public Menu previous;

    void Start() {
        if (icons.Length > 0 && icons[curIcon] != null) {
            icons[curIcon].Show();
        }
    }

    void Update() {
        if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") > 0) {
            Move(1);
        }
        else if (Input.GetButtonDown("Horizontal") && Input.GetAxisRaw("Horizontal") < 0) {
            Move(-1);
        }

        if (Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") > 0) {
            Move(jump);
        }
        else if (Input.GetButtonDown("Vertical") && Input.GetAxisRaw("Vertical") < 0) {
            Move(-jump);
        }

        if (Input.GetButtonDown("Validate")) {
            Validate();

        }
        else if (Input.GetButtonDown("Back")) {
            Back();
        }
    }

    void Move(int i) {
        int pre = curIcon;

        curIcon += i;

        if (curIcon >= icons.Length) {
            // Past the end, a move from the last icon wraps around by subtracting the count (5
            // icons, 4 + 1 gives 0), and a move from anywhere else stops on the last icon.
            curIcon = pre == icons.Length - 1 ? curIcon - icons.Length : icons.Length - 1;
        }
        else if (curIcon < 0) {
            // Before the start, a single left step wraps to the last icon, and a row step lands on
            // the same column in the first row: with jump -4, moving up from index 1 gives (-3 +
            // 4) % 4 = 1, so nothing changes.
            curIcon = i == -1 ? icons.Length - 1 : (curIcon + Mathf.Abs(jump)) % Mathf.Abs(jump);
        }

        // When the index is unchanged, neither Show nor Hide runs.
        if (curIcon != pre) {
            icons[curIcon].Show();
            icons[pre].Hide();
        }
    }

    void Validate() {
        icons[curIcon].Activate();
        // The menu closes after any activation, including a MenuIcon that has just opened a
        // replacement.
        Destroy(gameObject);
    }

    void Back() {
        // Without a previous menu, Back does nothing.
        if (previous != null) {
            Open(previous);
            Destroy(gameObject);
        }
    }

    public void OpenAndKill(Menu menu) {
        Open(menu);
        Destroy(gameObject);
    }

    public void Open(Menu menu) {
        Menu next = Instantiate(menu, transform.position, Quaternion.identity);
        next.transform.SetParent(transform.parent);
        next.transform.localScale = Vector3.one;

    }
}
