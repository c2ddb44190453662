/*
 * Fills the level selection grid with width x height icons numbered from 1 row by row, and hands
 * the unlocked ones to the Menu on the same object. Only the first levelReached icons go into the
 * Menu's list, so navigation never reaches the greyed, locked ones.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelMenu : MonoBehaviour {
    public int height;
    public int width;

    public Sprite[] sprites;
    public GameObject levelBlockPrefab;

    void Start() {
        Icon[] icons = new Icon[GameHandler.instance.levelReached];
        int ind = 0;

        for (int j = 0; j < height; j++) {
            for (int i = 0; i < width; i++) {
                GameObject obj = Instantiate(levelBlockPrefab);
                LevelIcon icon = obj.GetComponent<LevelIcon>();

                obj.transform.SetParent(transform);

                // Centers the grid in steps of 72: with width 4 the columns sit at -108, -36, 36
                // and 108.
                obj.transform.localPosition = new Vector3((i - width / 2f + 0.5f) * 72, (height / 2f - j - 1) * 72, 0);
                obj.transform.localScale = Vector3.one;


                if (ind < GameHandler.instance.levelReached) {
                    icons[ind] = icon;
                }
                else {
                    obj.GetComponent<CanvasRenderer>().SetColor(new Color(0.5f, 0.5f, 0.5f));
                }

                // The pre-increment makes the level and label 1-based while ind also counts the
                // icons created so far.
                icon.level = ++ind;
                obj.GetComponentInChildren<Text>().text = ind + "";
                obj.GetComponent<Image>().sprite = sprites[Random.Range(0, sprites.Length)];
            }
        }

        Menu menu = GetComponent<Menu>();
        // A negative row width makes pressing up move back one row, since rows are laid out from
        // top to bottom.
        menu.jump = -width;
        menu.icons = icons;

        icons[menu.curIcon].Show();
    }

    public static void StartLevel(int i) {
        GameHandler.instance.LoadScene(i, 0f);
    }
}
