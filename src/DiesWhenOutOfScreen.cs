/*
 * Destroys its own object once it falls below a world height of -50.
 */
using UnityEngine;

public class DiesWhenOutOfScreen : MonoBehaviour {

    void Update() {
        if (transform.position.y < -50) {
            Destroy(gameObject);
        }
    }
}
