/*
 * Drives the level select screen. Choosing a level shows its best time, death count and golden
 * meatballs, all read from PlayerPrefs, and the play button later loads the last chosen level. The
 * level name given to DisplayLevel is both the scene name to load and the suffix of the
 * PlayerPrefs keys. Leaving, by button or Escape, fades out and returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using TMPro;

public class LevelSelect : MonoBehaviour
{

    [Header("Buttons")]
    [SerializeField] Button playButton;
    [SerializeField] Button returnButton;

    [Header("Level Select Buttons")]
    [SerializeField] Button tutorial;
    [SerializeField] Button bloodyForest;
    [SerializeField] Button fieryDepths;

    [Header("Texts")]
    [SerializeField] TextMeshProUGUI levelNameText;
    [SerializeField] TextMeshProUGUI bestTimeText;
    [SerializeField] TextMeshProUGUI goldenMeatballsText;
    [SerializeField] TextMeshProUGUI deathText;

    /// <summary>
    /// Scene name that the play button loads. Only DisplayLevel sets it, and DefaultLevel first
    /// sets it to Tutorial.
    /// </summary>
    string selectedLevel;

    void Start()
    {
        // Runs in Start so that selectedLevel already holds a scene name before play can be
        // clicked.
        DefaultLevel();
        UnlockLevels();

        playButton.onClick.AddListener(delegate
        {
            StartCoroutine(ChangeScene(selectedLevel));
        });


        returnButton.onClick.AddListener(delegate
        {
            StartCoroutine(ChangeScene("MainMenu"));
        });


        tutorial.onClick.AddListener(delegate
        {
            levelNameText.text = "Tutorial";
            DisplayLevel("Tutorial");
        });


        bloodyForest.onClick.AddListener(delegate
        {
            levelNameText.text = "Bloody Forest";
            DisplayLevel("BloodyForest");
        });

        fieryDepths.onClick.AddListener(delegate
        {
            levelNameText.text = "Fiery Depths";
            DisplayLevel("FieryDepths");
        });
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine(ChangeScene("MainMenu"));
        }
    }

    void DefaultLevel()
    {
        levelNameText.text = "Tutorial";
        DisplayLevel("Tutorial");
    }

    void UnlockLevels()
    {
        // Fiery Depths becomes clickable once any Bloody Forest time has been saved. Otherwise its
        // button keeps the interactable state the scene gives it.
        if (PlayerPrefs.HasKey("time_BloodyForest")){
            fieryDepths.interactable = true;
        }
    }

    void DisplayLevel(string levelName)
    {
        selectedLevel = levelName;
        // Keys are built from the level name, for example time_BloodyForest. GetFloat without a
        // default returns 0 when the key is absent, which shows the placeholder.
        float personalBest = PlayerPrefs.GetFloat("time_" + levelName);
        if (personalBest == 0)
        {
            bestTimeText.text = "Best Time: -- : -- : ---";
        } else
        {
            bestTimeText.text = "Best Time: " + string.Format("{0:00}:{1:00}:{2:000}",
                        (int)personalBest / 60,
                        (int)personalBest % 60,
                        (personalBest * 1000) % 1000);
        }

        deathText.text = "Deaths: " + PlayerPrefs.GetInt("death_" + levelName, 0).ToString();

        // A golden meatball counts if its key exists, whatever value it holds. The first number in
        // the key is 0, 1 or 2 for Tutorial, Bloody Forest and Fiery Depths, and the second counts
        // from 1 up to that level's total.
        int total = 0;
        if (levelName == "Tutorial")
        {
            if (PlayerPrefs.HasKey("GoldenMeatball_0_1"))
            {
                total++;
            }
            goldenMeatballsText.text = "Golden Meatballs: " + total.ToString() + "/1";
        } else if (levelName == "BloodyForest")
        {
            if (PlayerPrefs.HasKey("GoldenMeatball_1_1"))
            {
                total++;
            }
            if (PlayerPrefs.HasKey("GoldenMeatball_1_2"))
            {
                total++;
            }
            if (PlayerPrefs.HasKey("GoldenMeatball_1_3"))
            {
                total++;
            }
            if (PlayerPrefs.HasKey("GoldenMeatball_1_4"))
            {
                total++;
            }
            if (PlayerPrefs.HasKey("GoldenMeatball_1_5"))
            {
                total++;
            }
            goldenMeatballsText.text = "Golden Meatballs: " + total.ToString() + "/5";
        } else if (levelName == "FieryDepths")
        {
            if (PlayerPrefs.HasKey("GoldenMeatball_2_1"))
            {
                total++;
            }
            if (PlayerPrefs.HasKey("GoldenMeatball_2_2"))
            {
                total++;
            }
            if (PlayerPrefs.HasKey("GoldenMeatball_2_3"))
            {
                total++;
            }
            goldenMeatballsText.text = "Golden Meatballs: " + total.ToString() + "/3";
        }
    }

    IEnumerator ChangeScene(string destination)
    {
        // BeginFade(1) on this object's Fading component returns how long to wait. The scene loads
        // only after that wait ends.
        float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);

        yield return new WaitForSeconds(fadeTime);
        SceneManager.LoadScene(destination);
    }
}
