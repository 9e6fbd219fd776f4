/*
 * Keeps the level run: it times the run, counts deaths and shows both, and stores the checkpoint
 * setting, best time per scene, death totals per scene and collected golden meatballs in
 * PlayerPrefs. Pickups call RememberMeatball, and the names are written only when SaveMeatballs
 * runs from a checkpoint, the goal or an autoSave meatball; a respawn reactivates the meatballs
 * and drops unsaved names. Hazards call Respawn, which runs ResetPlayer and raises playedDied for
 * other scripts to reset on. GoalReached stops the timer, submits a score and shows statistics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class GameHandler : MonoBehaviour {
    [Header("References")]
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject playerDeathSplash;
    [SerializeField] private Transform startPosition;
    /// <summary>
    /// Starts as startPosition and is replaced by UpdateSpawnPoint; ResetPlayer compares it with
    /// startPosition to decide whether to clear the timer.
    /// </summary>
    [HideInInspector] public Transform spawnPoint;

    [Header("UI")]
    [SerializeField] private GameObject GoalVortex;

    [Header("UI Statistics")]
    [SerializeField] private GameObject statisticScreen;
    [SerializeField] private TextMeshProUGUI currentTime;
    [SerializeField] private TextMeshProUGUI previousRecord;
    [SerializeField] private GameObject newRecordText;

    [Header("UI Game")]
    [SerializeField] private TextMeshProUGUI timerText;
    [SerializeField] private TextMeshProUGUI deathText;
    [SerializeField] private Toggle checkPointToggle;
    [SerializeField] private float timer;
    private float endTime;
    private bool endReached;

    [Header("Variables")]
    [HideInInspector] public bool playedDied;
    [HideInInspector] public bool checkPointsDisabled;
    private int deathAmount;

    [Header("Golden Meatballs")]
    [SerializeField] private GameObject[] meatballs;
    private List<string> meatballNames = new List<string>();

    private void Start() {
        spawnPoint = startPosition;

        // Read PlayerPrefs setting
        if (PlayerPrefs.GetString("checkPointsDisabled", "") == "ON") {
            checkPointsDisabled = true;
            checkPointToggle.isOn = true;
        }
        else {
            checkPointsDisabled = false;
            checkPointToggle.isOn = false;
        }

        // Toggle button 
        checkPointToggle.onValueChanged.AddListener(delegate {
            // Flips the stored flag instead of reading the toggle; isOn was set from the same
            // value before the listener was added, so the two start matched.
            checkPointsDisabled = !checkPointsDisabled;

            if (checkPointsDisabled) {
                PlayerPrefs.SetString("checkPointsDisabled", "ON");
            }
            else {
                PlayerPrefs.SetString("checkPointsDisabled", "OFF");
            }
        });
    }

    void Update() {
        Timer();
        DeathCounter();
    }
    
    void Timer() {
        if (!endReached) {
            timer += Time.deltaTime;
        }

        // For timer 75.25 this gives 01:15:250: 75 / 60 minutes, 75 % 60 seconds and 250
        // milliseconds.
        string result = string.Format("{0:00}:{1:00}:{2:000}", (int)timer / 60, (int)timer % 60, (timer * 1000) % 1000);
        timerText.text = result;
    }

    void DeathCounter() {
        deathText.text = "Deaths: " + deathAmount.ToString();
    }

    public void RememberMeatball(string name) {
        meatballNames.Add(name);
    }

    public void SaveMeatballs() {
        foreach (string meatball in meatballNames) {
            PlayerPrefs.SetString(meatball, "Done");
        }

        meatballNames.Clear();
    }
    
    void ActivateMeatballs() {
        foreach (GameObject meatball in meatballs) {
            meatball.SetActive(true);
        }

        // Clearing here drops names picked up since the last save, matching the meatballs that
        // were just reactivated; saved ones hide themselves again in their OnEnable.
        meatballNames.Clear();
    }

    public void Respawn() {
        ActivateMeatballs();
        StartCoroutine(ResetPlayer());
    }

    public void UpdateSpawnPoint(Transform newSpawnPoint) {
        SaveMeatballs();
        spawnPoint = newSpawnPoint;
    }

    public void GoalReached() {
        SaveMeatballs();

        // endReached lets only the first call submit a score, and it also stops Timer from adding
        // time.
        if (!endReached) {
            // Write highscores to leaderboard
            if (SceneManager.GetActiveScene().name != "Tutorial") {
                HighScores.AddNewHighScore(MainMenu.username, timer, SceneManager.GetActiveScene().name);
            }
        }
        endReached = true;

        // Activate vortex animation
        GoalVortex.SetActive(true);

        // Disable player movement
        playerMovement.enabled = false;

        StartCoroutine(DisplayStatistics());
    }

    IEnumerator DisplayStatistics() {
        // WaitForSeconds uses scaled time, so a pause with timeScale 0 holds the screen back.
        yield return new WaitForSeconds(5.5f);
        statisticScreen.SetActive(true);

        currentTime.text = "Your Time\n" + timerText.text;

        float previousTime = PlayerPrefs.GetFloat("time_" + SceneManager.GetActiveScene().name, 0);

        // A stored 0 is read as no record yet, which is also the default when the key is missing.
        if (previousTime != 0f) {
            previousRecord.text = "Personal Best\n" + string.Format("{0:00}:{1:00}:{2:000}", (int)previousTime / 60, (int)previousTime % 60, (previousTime * 1000) % 1000);

            if (timer < previousTime) {
                PlayerPrefs.SetFloat("time_" + SceneManager.GetActiveScene().name, timer);
                newRecordText.SetActive(true);
            }
        }
        else {
            previousRecord.text = "Personal Best\n-- : -- : ---";
            PlayerPrefs.SetFloat("time_" + SceneManager.GetActiveScene().name, timer);
            newRecordText.SetActive(true);
        }
    }

    IEnumerator ResetPlayer() {
        // Guarded by playedDied so hits that arrive during the same death are counted once.
        if (!playedDied) {
            deathAmount++;

            int temp = PlayerPrefs.GetInt("death_" + SceneManager.GetActiveScene().name, 0);
            temp++;
            PlayerPrefs.SetInt("death_" + SceneManager.GetActiveScene().name, temp);
        }

        // Set before the death animation and cleared only after the player is moved back, so
        // scripts that reset on this flag keep doing so throughout.
        playedDied = true;

        // Player death play animation
        playerDeathSplash.SetActive(true);
        player.GetComponent<SpriteRenderer>().enabled = false;

        // The wait below uses the length of the state this animator is in right after the splash
        // is turned on.
        Animator animator = playerDeathSplash.GetComponent<Animator>();

        // Wait until death animation is over
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length);

        player.GetComponent<SpriteRenderer>().enabled = true;
        playerDeathSplash.SetActive(false);

        // Reset changed Gravity
        playerMovement.GravityDeathReset();

        player.transform.position = spawnPoint.position;

        // Only a respawn at the start position, with no checkpoint taken, restarts the timer.
        if (spawnPoint.position == startPosition.position) {
            timer = 0f;
        }

        playedDied = false;
    }
}
