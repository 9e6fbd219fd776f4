using UnityEngine;

public class CannonBall : MonoBehaviour {
    [SerializeField] private float movementSpeed;
    [SerializeField] private GameObject explosionPrefab;

    void Update() {
        transform.position += transform.right * Time.deltaTime * movementSpeed;
    }

    //Inflict damage when hitting player
    void OnCollisionEnter2D(Collision2D collider) {
        if (collider.gameObject.tag == "Player") {
            GameHandler gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();

            if (gameHandler != null) {
                gameHandler.Respawn();
            }
        }

        // Spawn explosion object and destroy after animation is complete
        Destroy(Instantiate(explosionPrefab, this.transform.position, this.transform.rotation), 2f);
        Destroy(this.gameObject); //Destroy after impact
    }
}
