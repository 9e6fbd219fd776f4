/*
 * Moves the boss along its own left each frame, turning it toward the player and flipping it when
 * the player's movement reports upSideDown. It speeds up while its marker sprite is not rendered
 * by any camera. While GameHandler.playedDied is true it is put back 20 units left of the current
 * spawn point. Player and GameHandler are found by tag in Start, so both tagged objects must exist
 * by then.
 */
using UnityEngine;

public class BossFollow : MonoBehaviour {
    [SerializeField] private float movementSpeed = 1f;
    [SerializeField] private SpriteRenderer isVisibleObject;

    /// <summary>
    /// Set by SpeedMultiplier and read by Movement on the next frame, because Movement runs first
    /// in Update.
    /// </summary>
    private float speedMultiplier = 1f;

    private GameObject player;
    private PlayerMovement playerMovement;
    private GameHandler gameHandler;

    private void Start() {
        player = GameObject.FindGameObjectWithTag("Player");
        playerMovement = player.GetComponent<PlayerMovement>();

        if (playerMovement == null) {
            Debug.Log("asd");
        }
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
    }

    private void Update() {
        Movement();
        Reset();
        SpeedMultiplier();
    }

    void SpeedMultiplier() {
        // Fly faster, if not visible
        if (isVisibleObject.isVisible) {
            speedMultiplier = 1f;
        }
        else {
            speedMultiplier = 3.5f;
        }
    }

    void Reset() {
        if (gameHandler.playedDied) {
            transform.position = new Vector3(gameHandler.spawnPoint.position.x -20f, transform.position.y, transform.position.z);
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
    }

    void Movement() {
        // With movementSpeed 1 the boss covers 1 unit per second while visible and 3.5 while
        // off-screen.
        transform.position += transform.right * Time.deltaTime * -movementSpeed * speedMultiplier;

        if (!playerMovement.upSideDown) {
            if (transform.position.x > player.transform.position.x) {
                transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            }
            else {
                transform.rotation = Quaternion.Euler(0f, 180f, 0f);
            }
        }
        else {
            if (transform.position.x > player.transform.position.x) {
                transform.rotation = Quaternion.Euler(0f, 180f, 180f);
            }
            else {
                transform.rotation = Quaternion.Euler(0f, 0f, 180f);
            }
        }
    }
}
