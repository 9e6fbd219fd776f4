/*
 * A child trigger that sets the parent Slime's hitWall while it overlaps anything not tagged
 * Player or IgnoreEnemies.
 */
using UnityEngine;

public class SlimeWallCheck : MonoBehaviour {
    private Slime slime;

    private void Start() {
        slime = gameObject.GetComponentInParent<Slime>();
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag != "Player" && collider.gameObject.tag != "IgnoreEnemies") {
            slime.hitWall = true;
        }
    }

    void OnTriggerStay2D(Collider2D collider) {
        if (collider.gameObject.tag != "Player" && collider.gameObject.tag != "IgnoreEnemies") {
            slime.hitWall = true;
        }
    }

    /// <summary>
    /// Exit clears the flag even if another wall still overlaps; OnTriggerStay2D sets it again on
    /// the next physics step.
    /// </summary>
    void OnTriggerExit2D(Collider2D collider) {
        if (collider.gameObject.tag != "Player" && collider.gameObject.tag != "IgnoreEnemies") {
            slime.hitWall = false;
        }
    }
}
