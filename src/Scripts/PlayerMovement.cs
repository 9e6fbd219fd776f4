/*
 * Turns keyboard input into the player's velocity each frame: running, ground, air and wall jumps,
 * wall slides, a slow float and a gravity flip. The collision callbacks fill two sets of touched
 * objects, grounds and walls, and Update reads only their counts and wallDirection. Update edits a
 * local copy of rb.velocity and writes it back once at its end. Gravity is the global
 * Physics2D.gravity, mirrored by upSideDown, which each vertical rule multiplies in as up.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
    [Header("Movement")]
    [SerializeField] private float movementSpeed = 7f;
    [SerializeField] private float jumpForce = 12f;
    [SerializeField] private float wallJumpForce = 7f;
    [SerializeField] private float wallJumpTime = 0.2f;
    [SerializeField] private float wallSlideSpeed = 2f;
    [SerializeField] private float floatSpeed = 1f;
    [SerializeField] private int airJumps = 2;

    [Header("Abilities")]
    public bool ability_jump = true;
    public bool ability_fly;
    public bool ability_gravity;
    [HideInInspector] public bool upSideDown;

    private Rigidbody2D rb;
    private Animator animator;

    /// <summary>
    /// Sets, so repeated contacts with one object count once; an exit removes the object from both.
    /// </summary>
    private readonly HashSet<GameObject> grounds = new HashSet<GameObject>(); // the grounds and walls touched now
    private readonly HashSet<GameObject> walls = new HashSet<GameObject>();
    /// <summary>
    /// Set only when a wall contact begins, so with two walls touched it follows the one entered
    /// last.
    /// </summary>
    private float wallDirection; // 1 when the wall is on the right, -1 on the left
    private int jumpsLeft;
    private float wallJumpTimer;

    private void Start() {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    private void Update() {
        float direction = 0f;
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) {
            direction -= 1f;
        }
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) {
            direction += 1f;
        }

        Vector2 velocity = rb.velocity;
        bool onGround = grounds.Count > 0;
        bool onWall = walls.Count > 0;
        float up = upSideDown ? -1f : 1f;

        // Movement input is ignored for a moment after a wall jump
        if (wallJumpTimer > 0f) {
            wallJumpTimer -= Time.deltaTime;
        }
        else {
            velocity.x = direction * movementSpeed;
        }

        if (onGround) {
            // Refilled on each grounded frame and not spent by the ground jump, so with airJumps 2
            // and ability_jump on there are three jumps from the ground in all.
            jumpsLeft = airJumps;
        }

        if (Input.GetKeyDown(KeyCode.Space)) {
            // Branch order is priority: a wall jump comes first, with ability_gravity Space flips
            // gravity even on the ground, and only air jumps need ability_jump.
            if (onWall && !onGround) {
                velocity.y = jumpForce * up;
                // A wall on the right (wallDirection 1) with the default force gives x = -7, away
                // from it.
                velocity.x = -wallDirection * wallJumpForce;
                wallJumpTimer = wallJumpTime;
            }
            else if (ability_gravity) {
                FlipGravity();
            }
            else if (onGround) {
                velocity.y = jumpForce * up;
            }
            else if (ability_jump && jumpsLeft > 0) {
                velocity.y = jumpForce * up;
                jumpsLeft--;
            }
        }

        // Read again since FlipGravity may have just toggled upSideDown.
        up = upSideDown ? -1f : 1f;

        // Letting go of jump early cuts the jump short
        if (Input.GetKeyUp(KeyCode.Space) && velocity.y * up > 0f) {
            velocity.y *= 0.5f;
        }

        bool falling = !onGround && velocity.y * up <= 0f;
        // Needs input pressed into the wall, e.g. D (direction 1) against a wall on the right.
        bool wallSliding = falling && onWall && direction == wallDirection;

        if (wallSliding) {
            velocity.y = -wallSlideSpeed * up;
        }
        else if (falling && ability_fly && Input.GetKey(KeyCode.Space)) {
            velocity.y = -floatSpeed * up;
        }

        animator.SetBool("WallSlideRight", wallSliding && wallDirection > 0f);
        rb.velocity = velocity;
    }

    void FlipGravity() {
        Physics2D.gravity = -Physics2D.gravity;
        upSideDown = !upSideDown;
        transform.rotation = Quaternion.Euler(0f, 0f, upSideDown ? 180f : 0f);
    }

    public void GravityDeathReset() {
        // Sets the downward value rather than negating, so it works from either flip state.
        Physics2D.gravity = new Vector2(0f, -9.81f);
        upSideDown = false;
        transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        rb.velocity = new Vector2(0f, 0f);
    }

    // Ground and walls are known from the contact normal
    void OnCollisionEnter2D(Collision2D collision) {
        // Only the first contact point, at the moment contact begins, classifies the object.
        Vector2 normal = collision.contacts[0].normal;
        float up = upSideDown ? -1f : 1f;

        if (normal.y * up > 0.5f) {
            grounds.Add(collision.gameObject);
        }
        else if (normal.x > 0.5f || normal.x < -0.5f) {
            walls.Add(collision.gameObject);
            // The normal points away from the wall, so (-1,0) means a wall on the right and gives
            // 1.
            wallDirection = normal.x > 0f ? -1f : 1f;
        }
    }

    void OnCollisionExit2D(Collision2D collision) {
        grounds.Remove(collision.gameObject);
        walls.Remove(collision.gameObject);
    }
}
