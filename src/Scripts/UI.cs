/*
 * Runs the in-level interface. On-screen buttons and number keys select one of three exclusive
 * player abilities and light the matching indicator. Pause, continue, restart and quit buttons,
 * plus Escape, toggle the pause screen or leave the level. Leaving or restarting first resets
 * global gravity and the time scale, then fades out and loads a scene. The button handlers and the
 * key handlers repeat the same three-flag update, so both input paths leave the flags and the
 * indicators matching.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

public class UI : MonoBehaviour
{
    [Header("References")]
    [SerializeField] PlayerMovement playerMovement;
    [SerializeField] GameObject gameUI;
    /// <summary>
    /// Public, so other scripts can reach the pause screen. Its active state is what Escape checks
    /// to decide between pausing and resuming.
    /// </summary>
    public GameObject pauseScreen;

    [Header("Game UI")]
    [SerializeField] Button jumpButton;
    [SerializeField] Button flyButtonButton;
    [SerializeField] Button gravityButton;

    /// <summary>
    /// Highlights shown beside the selected ability. After any selection exactly one of them is
    /// active.
    /// </summary>
    [SerializeField] GameObject jumpButtonActive;
    [SerializeField] GameObject flyButtonButtonActive;
    [SerializeField] GameObject gravityButtonActive;

    [Header("Pause")]
    [SerializeField] Button pauseButton;
    [SerializeField] Button continueButton;
    [SerializeField] Button restartButton;
    [SerializeField] Button quitButton;

    [Header("Statistics")]
    [SerializeField] Button returnButton;

    void Start()
    {
        // Setting all three flags every time leaves only one ability enabled in playerMovement.
        jumpButton.onClick.AddListener(delegate
        {
            playerMovement.ability_jump = true;
            playerMovement.ability_fly = false;
            playerMovement.ability_gravity = false;

            jumpButtonActive.SetActive(true);
            flyButtonButtonActive.SetActive(false);
            gravityButtonActive.SetActive(false);
        });

        flyButtonButton.onClick.AddListener(delegate
        {
            playerMovement.ability_fly = true;
            playerMovement.ability_jump = false;
            playerMovement.ability_gravity = false;

            flyButtonButtonActive.SetActive(true);
            jumpButtonActive.SetActive(false);
            gravityButtonActive.SetActive(false);
        });

        gravityButton.onClick.AddListener(delegate
        {
            playerMovement.ability_gravity = true;
            playerMovement.ability_jump = false;
            playerMovement.ability_fly = false;

            gravityButtonActive.SetActive(true);
            jumpButtonActive.SetActive(false);
            flyButtonButtonActive.SetActive(false);
        });

        pauseButton.onClick.AddListener(delegate
        {
            PauseGame(true);
        });

        continueButton.onClick.AddListener(delegate
        {
            PauseGame(false);
        });

        // Restart reloads the active scene by its name, through the same fade path as quitting.
        restartButton.onClick.AddListener(Restart);

        quitButton.onClick.AddListener(delegate
        {
            StartCoroutine(ChangeScene("LevelSelect"));
        });

        returnButton.onClick.AddListener(delegate
        {
            StartCoroutine(ChangeScene("LevelSelect"));
        });
    }

    // Buttons automatically display correctly when one of the abilities is changed
    void Update()
    {
        // Both the top-row digit keys and the numpad keys select abilities.
        if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1)){
            playerMovement.ability_jump = true;
            playerMovement.ability_fly = false;
            playerMovement.ability_gravity = false;

            jumpButtonActive.SetActive(true);
            flyButtonButtonActive.SetActive(false);
            gravityButtonActive.SetActive(false);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
        {
            playerMovement.ability_fly = true;
            playerMovement.ability_jump = false;
            playerMovement.ability_gravity = false;

            flyButtonButtonActive.SetActive(true);
            jumpButtonActive.SetActive(false);
            gravityButtonActive.SetActive(false);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
        {
            playerMovement.ability_gravity = true;
            playerMovement.ability_jump = false;
            playerMovement.ability_fly = false;
            gravityButtonActive.SetActive(true);
            jumpButtonActive.SetActive(false);
            flyButtonButtonActive.SetActive(false);
        }

        // Escape pauses when the pause screen is hidden and resumes when it is showing.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (!pauseScreen.activeSelf)
            {
                PauseGame(true);
            } else
            {
                PauseGame(false);
            }
        }
    }

    void Restart()
    {
        StartCoroutine(ChangeScene(SceneManager.GetActiveScene().name));
    }

    /// <summary>
    /// Only swaps which UI group is visible. Time.timeScale is not changed here.
    /// </summary>
    void PauseGame(bool pauseGame)
    {
        if (pauseGame)
        {
            pauseScreen.SetActive(true);
            gameUI.SetActive(false);
        } else{
            gameUI.SetActive(true);
            pauseScreen.SetActive(false);
        }
    }

    IEnumerator ChangeScene(string destination)
    {
        // If player exits the game when paused, some gravity blocks might remain modified. Therefore gravity is reset before fading.
        Physics2D.gravity = new Vector2(0, -9.81f);

        // Timescale is being reset in order for the fade to be possible.
        pauseScreen.SetActive(false);
        Time.timeScale = 1;
        // WaitForSeconds counts scaled time, so the time scale must be 1 for this wait to match
        // the returned fade length.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);

        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}
