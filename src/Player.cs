/*
 * Player controller: it grows in at spawn, moves and jumps with physics while grounded, steers
 * more weakly in the air and is drawn into the exit once it touches one. Touching an Exit makes it
 * kinematic and reports success to GameHandler, after which Update only glides it toward the exit.
 * Falling below -40 reports a death to the Spawner and destroys the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    public Rigidbody2D rigidBody;
    public Collider2D collider2;
    public float jumpPower;
    public float movePower;
    public float stickyness;

    private GameObject exit;

    void Start() {
        StartCoroutine(GrowAtStart());
    }

    IEnumerator GrowAtStart() {
        // Scale grows by 8 per second, so reaching 3.5 takes about 0.44 s; the line after the loop
        // clamps any overshoot.
        for (float i = 0; i < 3.5f;) {
            i += 8 * Time.deltaTime;
            transform.localScale = new Vector3(i, i, 1);

            yield return 0;
        }

        transform.localScale = new Vector3(3.5f, 3.5f, 1);
    }

    bool IsGrounded() {
        // Probe circle just below the center; overlapping a Solid or a DefenselessShape counts as
        // ground.
        var collisions = Physics2D.OverlapCircleAll(transform.position + new Vector3(0, -0.4f), 0.3f);

        foreach (var collision in collisions) {
            if (collision.CompareTag("Solid") || collision.CompareTag("DefenselessShape")) return true;
        }

        return false;
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.CompareTag("Exit")) {
            exit = collider.gameObject;
            // Being kinematic stops gravity and collisions from moving it while GoToExit takes
            // over.
            GetComponent<Rigidbody2D>().isKinematic = true;
            GameHandler.instance.LevelSucess();
        }
    }

    int Airborness() {
        var collisionsL = Physics2D.OverlapCircleAll(transform.position + new Vector3(-0.4f, 0), 0.3f);
        var collisionsR = Physics2D.OverlapCircleAll(transform.position + new Vector3(0.4f, 0), 0.3f);

        // More than one hit on a side counts as touching; the result is 2 for both sides, 1 for
        // the left only, -1 for the right only and 0 for neither.
        bool L = collisionsL.Length > 1;
        bool R = collisionsR.Length > 1;

        return L && R ? 2 : L ? 1 : R ? -1 : 0;
    }

    void Update() {
        if (exit == null) {
            // Time.timeScale is 0 while paused, so input cannot move the player then.
            if (Time.timeScale > float.Epsilon) {
                MovePlayer();
            }
        }
        else {
            GoToExit();
        }

        checkIfAlive();
    }

    void GoToExit() {
        // Each frame it covers 2 * dt of the remaining distance and loses dt of its scale, an
        // exponential approach and shrink.
        transform.position = (exit.transform.position - transform.position) * 2 * Time.deltaTime + transform.position;
        transform.localScale = transform.localScale * (1 - 1 * Time.deltaTime);
    }

    float Jump() {
        SoundHandler.instance.PlayEffect("Jump");
        return jumpPower;
    }

    void MovePlayer() {
        Vector3 currVelocity = rigidBody.velocity;
        if (IsGrounded()) {
            // stickyness damps the carried horizontal speed each frame (with 0.2, a speed of 5 and
            // no input becomes 4); a jump replaces the vertical speed only on the frame the button
            // is pressed.
            rigidBody.velocity = new Vector2((1 - stickyness) * currVelocity.x + Input.GetAxis("Horizontal") * movePower,
                Input.GetButtonDown("Jump") ? Jump() : currVelocity.y);
        }
        else {
            int airborness = Airborness();

            // In the air, input applies only if it doesn't push toward a touching side (left
            // contact 1 allows only zero or rightward input) and never with contact on both sides;
            // steering is 1.5 times weaker.
            if (airborness * Input.GetAxis("Horizontal") >= 0 && airborness != 2) {
                rigidBody.velocity = new Vector2((1 - stickyness) * currVelocity.x + Input.GetAxis("Horizontal") * movePower / 1.5f, currVelocity.y);
            }
        }
    }

    void checkIfAlive() {
        if (transform.position.y < -40) {
            FindObjectOfType<Spawner>().PlayerDied();
            Destroy(gameObject);
        }
    }
}
