/*
 * Turns the current shape into another when a shape button is pressed and the level's shape limit
 * allows it: square needs 0, rectangle 1, triangle 2 and circle 3. The new object takes this one's
 * position and sprite color, the shift is counted in GameHandler, and this object is destroyed.
 * The rectangle stretches sideways to fill the free space, up to 3.84 units each way.
 */
using UnityEngine;

public class ShapeShift : MonoBehaviour {
    public GameObject square;
    public GameObject rectangle;
    public GameObject triangle;
    public GameObject circle;


    void Update() {
        // No shifting while the level is exiting or while paused.
        if (GameHandler.exiting || Time.timeScale < float.Epsilon) return;

        var levelLoader = GameHandler.instance.GetComponent<LevelLoader>();
        if (Input.GetButtonDown("ShapeShift_Square") && levelLoader.GetShapeLimit() >= 0) {
            ShapeShiftTo(square);
            GameHandler.Shifted(0);
        }
        else if (Input.GetButtonDown("ShapeShift_Rectangle") && levelLoader.GetShapeLimit() >= 1) {
            var obj = ShapeShiftTo(rectangle);
            GameHandler.Shifted(1);

            float left = 3.84f;
            float right = 3.84f;

            RaycastHit2D[] hitsLeft = Physics2D.RaycastAll(transform.position, new Vector2(-1, 0), 3.84f);

            foreach (var hit in hitsLeft) {
                // Hits at zero distance are skipped, such as a collider that already contains the
                // ray's start point.
                if (hit.distance < left && hit.distance > float.Epsilon) left = hit.distance;
            }

            RaycastHit2D[] hitsRight = Physics2D.RaycastAll(transform.position, new Vector2(1, 0), 3.84f);

            foreach (var hit in hitsRight) {
                if (hit.distance < right && hit.distance > float.Epsilon) right = hit.distance;
            }

            // Width in 1.28 units plus a shift by half the difference centers it between
            // obstacles: left 1.28 and right 3.84 give a scale of 4 and a move of 1.28 to the
            // right.
            obj.transform.localScale = new Vector3((left + right) / 1.28f, 4, 1);
            obj.transform.Translate(new Vector3((right - left) / 2, 0, 0));
        }
        else if (Input.GetButtonDown("ShapeShift_Triangle") && levelLoader.GetShapeLimit() >= 2) {
            ShapeShiftTo(triangle);
            GameHandler.Shifted(2);
        }
        else if (Input.GetButtonDown("ShapeShift_Circle") && levelLoader.GetShapeLimit() >= 3) {
            ShapeShiftTo(circle);
            GameHandler.Shifted(3);
        }
        else {
            // With no shape button this frame, there is no sound and this object stays.
            return;
        }

        SoundHandler.instance.PlayEffect("ShapeShift");

        Destroy(gameObject);
    }

    GameObject ShapeShiftTo(GameObject shape) {
        // Each shift first calls Spawner.PlayerDied, the same call made when the player dies.
        FindObjectOfType<Spawner>().PlayerDied();
        var obj = Instantiate(shape, transform.position, Quaternion.identity);

        obj.GetComponent<SpriteRenderer>().color = gameObject.GetComponent<SpriteRenderer>().color;

        return obj;
    }
}
