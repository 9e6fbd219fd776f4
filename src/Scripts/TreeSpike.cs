/*
 * Fires the child spikes of Spikes once the player comes within distance, hiding its own sprite,
 * and restores the sprite and deactivates the spikes while the player is dead.
 */
using UnityEngine;

public class TreeSpike : MonoBehaviour {
    [SerializeField] private float distance = 8f;
    [SerializeField] private GameObject Spikes;

    private GameObject player;
    private GameHandler gameHandler;
    private SpriteRenderer spriteRenderer;
    
    private void Start() {
        player = GameObject.FindGameObjectWithTag("Player");
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
}

    private void Update() {
        // The enabled sprite works as a one-shot flag: with distance 8 the spikes fire when the
        // player is under 8 units away and not again until a reset.
        if (Vector2.Distance(transform.position, player.transform.position) < distance && spriteRenderer.enabled) {
            this.gameObject.GetComponent<SpriteRenderer>().enabled = false;

            foreach (Transform spike in Spikes.transform) {
                spike.gameObject.SetActive(true);
            }
        }

        Reset();
    }

    void Reset() {
        if (gameHandler.playedDied) {
            this.gameObject.GetComponent<SpriteRenderer>().enabled = true;

            foreach (Transform spike in Spikes.transform) {
                spike.gameObject.SetActive(false);
            }
        }
    }
}
