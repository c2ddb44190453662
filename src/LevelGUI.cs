/*
 * In-level HUD that shows the stage name, the life count and a timed message, and owns the pause
 * menu. The Back button toggles pausing by freezing time and spawning a pauseMenu child, which the
 * next toggle destroys. PreventPause turns this off for the rest of the scene and restores normal
 * time once a scene change starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGUI : MonoBehaviour {
    public Text stageName;
    public Text text;
    public Text life;
    public GameObject pauseMenu;
    public bool paused = false;

    private float textFadeout;

    private bool canPause = true;

    void Update() {
        // textFadeout counts down the seconds a message stays fully visible; -1 marks that its
        // fade has already started.
        if (textFadeout >= 0) {
            textFadeout -= Time.deltaTime;

            if (textFadeout < 0) {
                textFadeout = -1;
                text.CrossFadeAlpha(0f, 2, false);
            }
        }

        if (Input.GetButtonDown("Back")) {
            ChangePauseState();
        }
    }

    public void PreventPause() {
        canPause = false;
        paused = false;
        Time.timeScale = 1;
    }

    public void ChangePauseState() {
        if (!canPause) return;

        if (paused) {
            paused = false;
            Time.timeScale = 1;
            // The pause menu is found as the Menu among this object's children, so it has to stay
            // parented here.
            Destroy(GetComponentInChildren<Menu>().gameObject);
        }
        else {
            paused = true;
            Time.timeScale = 0;
            var obj = Instantiate(pauseMenu);
            obj.transform.SetParent(transform);
            obj.transform.localPosition = Vector3.zero;
        }
    }

    public static LevelGUI getLevelGUI() {
        return FindObjectOfType<LevelGUI>();
    }

    public void setLife(int _life) {
        life.text = _life + "";
    }

    public void setText(string _text) {
        textFadeout = 10f;
        // Alpha is reset at once so a new message shows fully even in the middle of a fade, then
        // it stays for 10 seconds before a 2-second fade.
        text.CrossFadeAlpha(2, 0, true);
        text.text = _text;

    }

    public void setName(string _name) {
        stageName.text = _name;
    }
}
