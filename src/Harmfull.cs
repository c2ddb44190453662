/*
 * Collision hazard: a player that touches it is reported to the Spawner and destroyed, and a
 * DefenselessShape object is destroyed without a report.
 */
using UnityEngine;

public class Harmfull : MonoBehaviour {

    public void OnCollisionEnter2D(Collision2D collision) {
        GameObject obj = collision.gameObject;

        if (obj.CompareTag("Player")) {
            FindObjectOfType<Spawner>().PlayerDied();
            Destroy(obj);
        }
        else if (obj.CompareTag("DefenselessShape")) {
            Destroy(obj);
        }
    }
}
