/*
 * Drives a slime enemy that walks along its own left. Followers face the player and jump on a
 * random repeating timer; the others turn around when hitWall is set by SlimeWallCheck or
 * isgrounded is false. A hit from a TouchDie object or a cannon ball hides a non-boss slime, and
 * while GameHandler.playedDied is true each slime is put back where it started, stopped and shown
 * again.
 */
using UnityEngine;

public class Slime : MonoBehaviour {
    [SerializeField] private float movementSpeed = 1f;
    [SerializeField] private float jumpForce = 5f;
    [SerializeField] private bool followPlayer;
    [SerializeField] private bool isBoss;

    private GameObject player;
    private Rigidbody2D rb;
    private PlayerMovement playerMovement;
    private GameHandler gameHandler;

    private Vector3 spawnPosition;

    [HideInInspector] public bool isgrounded;
    [HideInInspector] public bool hitWall;

    private void Start() {
        player = GameObject.FindGameObjectWithTag("Player");
        playerMovement = player.GetComponent<PlayerMovement>();
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
        rb = this.gameObject.GetComponent<Rigidbody2D>();

        spawnPosition = transform.position;

        if (followPlayer) {
            // The int overload of Random.Range excludes the max, so the first jump comes after 3
            // or 4 seconds and later ones repeat every 3 or 4.
            InvokeRepeating("Jump", Random.Range(3, 5), Random.Range(3, 5));
        }
    }

    private void Update() {
        Movement();
        Reset();
    }

    private void Reset() {
        if (gameHandler.playedDied) {
            transform.position = spawnPosition;
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            rb.velocity = new Vector2(0f, 0f);
            this.gameObject.GetComponent<SpriteRenderer>().enabled = true;
            this.gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    private void Movement() {
        // Rotating 180 degrees about y flips transform.right, which reverses the walking
        // direction.
        transform.position += transform.right * Time.deltaTime * -movementSpeed;

        if (followPlayer) {
            if (!playerMovement.upSideDown) {
                if (transform.position.x > player.transform.position.x) {
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else {
                    transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
            }
            else {
                // With z at 180 the sprite is upside down, and the y angle that walks toward
                // smaller x becomes 180 instead of 0.
                if (transform.position.x > player.transform.position.x) {
                    transform.rotation = Quaternion.Euler(0f, 180f, 180f);
                }
                else {
                    transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                }
            }
        }
        else if (hitWall || !isgrounded){
            if (!playerMovement.upSideDown) {
                if (transform.rotation.eulerAngles.y == 180) {
                    transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                }
                else {
                    transform.rotation = Quaternion.Euler(0f, 180f, 0f);
                }
            }
            else {
                if (transform.rotation.eulerAngles.y == 180) {
                    transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                }
                else {
                    transform.rotation = Quaternion.Euler(0f, 180f, 180f);
                }
            }
        }
    }

    private void Jump() {
        Vector2 jump = rb.velocity;
        // Random.Range(-2, 3) gives -2 to 2, so with jumpForce 5 the upward speed is set to 3 to 7
        // while the x speed is kept.
        jump.y = jumpForce + Random.Range(-2, 3); // Varies the jumpForce
        rb.velocity = jump;
    }

    void OnCollisionEnter2D(Collision2D collider) {
        if (!isBoss) {
            // Other slimes and spikes are left out even if they carry TouchDie, so only other
            // TouchDie objects and cannon balls hide the slime.
            if ((collider.gameObject.GetComponent<TouchDie>() != null && collider.gameObject.tag != "Slime" && collider.gameObject.tag != "Spike") || collider.gameObject.tag == "CannonBall") {
                this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
                this.gameObject.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
    }
}
