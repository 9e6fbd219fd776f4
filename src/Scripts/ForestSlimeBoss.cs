/*
 * Runs the forest boss fight: each CannonBall that hits the boss takes one health and spawns two
 * enemies beside it. At zero health it unlocks the level goal, drops a golden meatball not yet
 * saved, and destroys itself, the cannon track, the trigger and its enemies. If the player dies
 * first, it restores full health and its start position, hides itself and its UI and removes the
 * enemies, so ForestBossTrigger can start the fight again.
 */
using UnityEngine;

public class ForestSlimeBoss : MonoBehaviour {
    [SerializeField] private GameObject cannonTrack;
    [SerializeField] private GameObject enemyPrefab;
    [SerializeField] private GameObject bossTrigger;
    [SerializeField] private GameObject levelGoal;

    [SerializeField] private GameObject goldenMeatball;
    [SerializeField] private GameObject BossUI;
    [SerializeField] private int maxHealth = 5;

    private GoldenMeatball GM;
    private GameHandler gameHandler;

    /// <summary>
    /// Captured in Start, so the reset position is where the boss stood when it first ran.
    /// </summary>
    private Vector3 spawnPosition;
    private int health;
    /// <summary>
    /// add1 to add8 hold the two enemies spawned at each of health 4, 3, 2 and 1.
    /// </summary>
    private GameObject add1;
    private GameObject add2;
    private GameObject add3;
    private GameObject add4;
    private GameObject add5;
    private GameObject add6;
    private GameObject add7;
    private GameObject add8;

    private void Start() {
        gameHandler = GameObject.FindGameObjectWithTag("GameHandler").GetComponent<GameHandler>();
        spawnPosition = transform.position;
        health = maxHealth;
    }

    void Update() {
        if (health <= 0) {
            GiveRewards();
            Die();
        }
        // After a killing hit Reset does nothing, since it requires health above 0.
        Reset();
    }

    void Reset() {
        if (gameHandler.playedDied && health > 0) {
            transform.position = spawnPosition;
            health = maxHealth;
            BossUI.SetActive(false);
            // Deactivating stops Update, so the boss stays hidden until the trigger turns it on
            // again.
            this.gameObject.SetActive(false);

            DestroyAdds();
        }
    }

    void Die() {
        Destroy(this.gameObject);
        Destroy(cannonTrack);
        Destroy(bossTrigger);
        DestroyAdds();
    }

    void DestroyAdds() {
        Destroy(add1);
        Destroy(add2);
        Destroy(add3);
        Destroy(add4);
        Destroy(add5);
        Destroy(add6);
        Destroy(add7);
        Destroy(add8);
    }

    private void GiveRewards() {
        levelGoal.SetActive(true);

        // Spawn GoldenMeatball and rename
        if (!PlayerPrefs.HasKey("GoldenMeatball_1_5")) {
            // Runs only when the key is not saved yet, so a meatball collected in an earlier run
            // is not spawned again.
            GameObject meatball = Instantiate(goldenMeatball, transform.position, transform.rotation);

            GM = meatball.GetComponent<GoldenMeatball>();
            GM.playerPrefsName = "GoldenMeatball_1_5";
            // autoSave makes the meatball write its key as soon as it is picked up instead of
            // waiting for a checkpoint or the goal.
            GM.autoSave = true;
            meatball.SetActive(true);
        }
    }

    private void SpawnEnemies() {
        // With maxHealth 5 the first hit leaves health 4 and fills add1 and add2 one unit to each
        // side; with a maxHealth above 5 the first hits spawn nothing.
        if (health == 4) {
            add1 = Instantiate(enemyPrefab, new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z), transform.rotation);
            add2 = Instantiate(enemyPrefab, new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z), transform.rotation);
        }
        else if (health == 3) {
            add3 = Instantiate(enemyPrefab, new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z), transform.rotation);
            add4 = Instantiate(enemyPrefab, new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z), transform.rotation);
        }
        else if (health == 2) {
            add5 = Instantiate(enemyPrefab, new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z), transform.rotation);
            add6 = Instantiate(enemyPrefab, new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z), transform.rotation);

        }
        else if (health == 1) {
            add7 = Instantiate(enemyPrefab, new Vector3(transform.position.x + 1f, transform.position.y, transform.position.z), transform.rotation);
            add8 = Instantiate(enemyPrefab, new Vector3(transform.position.x - 1f, transform.position.y, transform.position.z), transform.rotation);
        }
    }

    private void OnCollisionEnter2D(Collision2D collider) {
        if (collider.gameObject.tag == "CannonBall") {
            health--;
            SpawnEnemies();
        }
    }
}
