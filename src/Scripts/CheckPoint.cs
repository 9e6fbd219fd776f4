/*
 * When the player enters this trigger and checkpoints are not disabled, makes it GameHandler's
 * spawn point, which also saves pending meatballs, and shows activeCheckPoint in place of its own
 * sprite.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {
    private GameHandler gameHandler;

    [SerializeField] private GameObject activeCheckPoint;

    private void Start() {
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.tag == "Player" && !gameHandler.checkPointsDisabled) {
            gameHandler.UpdateSpawnPoint(gameObject.transform);
            /// <Summary>Functional color change</summary>
            this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
            this.gameObject.GetComponent<Animator>().enabled = false;
            // Turning off the collider keeps the trigger from firing again, so each checkpoint is
            // taken once.
            this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            activeCheckPoint.SetActive(true);
        }
    }
}
