/*
 * Counts trigger contacts with colliders not tagged Player or IgnoreEnemies and copies the result
 * into the parent Slime's isgrounded flag each frame.
 */
using UnityEngine;

public class SlimeGroundCheck : MonoBehaviour {
    private GameHandler gameHandler;
    private Slime slime;

    /// <summary>
    /// A count rather than a bool keeps the slime grounded while touching several surfaces, until
    /// the last one exits.
    /// </summary>
    private int collisionCount;

    private void Start() {
        slime = gameObject.GetComponentInParent<Slime>();
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
    }

    private void Update() {
        if (collisionCount > 0) {
            slime.isgrounded = true;
        }
        else {
            slime.isgrounded = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag != "Player" && collider.gameObject.tag != "IgnoreEnemies") {
            collisionCount++;
        }
    }

    /// <summary>
    /// Uses the same tag filter as entry, so each counted contact is matched by one decrement.
    /// </summary>
    void OnTriggerExit2D(Collider2D collider) {
        if (collider.gameObject.tag != "Player" && collider.gameObject.tag != "IgnoreEnemies") {
            collisionCount--;
        }
    }
}
