using UnityEngine;

public class Finish : MonoBehaviour {
    private GameHandler gameHandler;

    private void Start() {
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player") {
            gameHandler.GoalReached();
            this.gameObject.SetActive(false); // For finish glow and particles
            collider.gameObject.SetActive(false); // Make player invisible on finish
        }
    }
}
