/*
 * Sets up the main menu. Each button either opens an overlay panel, or fades out and then changes
 * scene or quits. The stored username is read at start into a static field, and it decides whether
 * Play leads to the rename scene or to level select.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField] Animator meatballAnimator;

    [Header("Error Panel")]
    [SerializeField] GameObject ErrorBox;
    [SerializeField] Button closeErrorBox;

    [Header("Buttons")]
    [SerializeField] Button playButton;
    [SerializeField] Button leaderboardButton;
    [SerializeField] Button statisticsButton;
    [SerializeField] Button creditsButton;
    [SerializeField] Button quitButton;

    [Header("Panels")]
    [SerializeField] GameObject leaderboardPanel;
    [SerializeField] GameObject statisticsPanel;
    [SerializeField] GameObject creditsPanel;

    /// <summary>
    /// Being static, this field is shared by every instance and keeps its value across scene loads.
    /// An empty string means no name has been saved.
    /// </summary>
    [HideInInspector] public static string username;
    


    // Start is called before the first frame update
    void Start()
    {
        meatballAnimator.SetBool("WallSlideRight", true);

        username = PlayerPrefs.GetString("Username", "");

        closeErrorBox.onClick.AddListener(delegate
        {
            ErrorBox.SetActive(false);
        });

        playButton.onClick.AddListener(delegate
        {
            // An empty name sends the player to set one first. This includes a missing Username
            // key, which defaults to an empty string.
            if (username == "")
            {
                StartCoroutine(ChangeScene("Rename"));
            }
            else
            {
                StartCoroutine(ChangeScene("LevelSelect"));
            }
        });

        leaderboardButton.onClick.AddListener(delegate
        {
            leaderboardPanel.SetActive(true);
        });

        statisticsButton.onClick.AddListener(delegate
        {
            statisticsPanel.SetActive(true);
        });

        creditsButton.onClick.AddListener(delegate
        {
            creditsPanel.SetActive(true);
        });

        quitButton.onClick.AddListener(delegate
        {
            StartCoroutine(QuitGame());
        });
    }

    IEnumerator ChangeScene(string destination)
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);

        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);

    }

    /// <summary>
    /// Fades the same way ChangeScene does before quitting. Application.Quit does nothing when the
    /// game runs in the editor.
    /// </summary>
    IEnumerator QuitGame()
    {
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);

        yield return new WaitForSeconds(fadeTime);
        Application.Quit();
    }
}
