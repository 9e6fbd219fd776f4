/*
 * Respawns the player through GameHandler when the player collides with this object; Slime also
 * checks for this component.
 */
using UnityEngine;

public class TouchDie : MonoBehaviour {
    void OnCollisionEnter2D(Collision2D collider) {
        if (collider.gameObject.tag == "Player") {
            GameHandler gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();

            if (gameHandler != null) {
                gameHandler.Respawn();
            }
        }
    }
}
