/*
 * A single spike that, each time it is activated, starts at parent's position, moves along its own
 * up, respawns the player on contact and turns itself off after 10 seconds.
 */
using UnityEngine;

public class TreeSpikeSingle : MonoBehaviour {
    [SerializeField] private GameObject parent;
    [SerializeField] private float movementSpeed;

    private GameHandler gameHandler;

    private void OnEnable() {
        gameObject.transform.position = parent.transform.position;
            
        Invoke("ResetSpike", 10f);
    }

    void ResetSpike() {
        // Clears any pending call before deactivating, so no leftover timeout carries into the
        // next activation.
        CancelInvoke();
        gameObject.SetActive(false);
    }

    void Update() {
        transform.position += transform.up * Time.deltaTime * movementSpeed;
    }

    //Inflict damage when hitting player
    void OnCollisionEnter2D(Collision2D collider) {
        if (collider.gameObject.tag == "Player") {
            gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();

            if (gameHandler != null) {
                gameHandler.Respawn();
            }
        }
    }
}
