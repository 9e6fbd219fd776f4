/*
 * Shows the player's saved best times for two levels, and lets buttons switch between two
 * leaderboard panels or hide the whole group. Times are read from PlayerPrefs as floats in
 * seconds, and 0 means there is no record.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LeaderboardsUI : MonoBehaviour
{
    [SerializeField] GameObject leaderboardsGroup;

    [Header("Leaderboards")]
    [SerializeField] GameObject forestPanel;
    [SerializeField] GameObject depthsPanel;

    [Header("Buttons")]
    [SerializeField] Button forestButton;
    [SerializeField] Button depthsButton;
    [SerializeField] Button returnButton;

    [Header("Player's Times")]
    [SerializeField] TextMeshProUGUI bloodyForestTime;
    [SerializeField] TextMeshProUGUI FieryDepthsTime;
    
    void Start()
    {
        DisplayPersonalInfo();

        returnButton.onClick.AddListener(delegate
        {
            leaderboardsGroup.SetActive(false);
        });

        forestButton.onClick.AddListener(delegate
        {
            displayPanel("forest");
        });

        depthsButton.onClick.AddListener(delegate
        {
            displayPanel("depths");
        });
    }

    void DisplayPersonalInfo()
    {
        float personalBest = 0.0f;

        personalBest = PlayerPrefs.GetFloat("time_BloodyForest", 0.0f);

        // A missing key returns the 0.0f default, so an unset record and a stored zero both show
        // the placeholder dashes.
        if (personalBest == 0)
        {
            bloodyForestTime.text = "Your Best: -- : -- : ---";
        }
        else
        {
            // Splits the seconds into minutes, seconds and milliseconds. For example, 75.25 gives
            // 75/60 = 01, 75%60 = 15 and (75250 % 1000) = 250, shown as 01:15:250.
            bloodyForestTime.text = "Your Best: " + string.Format("{0:00}:{1:00}:{2:000}",
                        (int)personalBest / 60,
                        (int)personalBest % 60,
                        (personalBest * 1000) % 1000);
        }

        personalBest = PlayerPrefs.GetFloat("time_FieryDepths", 0.0f);

        if (personalBest == 0)
        {
            FieryDepthsTime.text = "Your Best: -- : -- : ---";
        }
        else
        {
            FieryDepthsTime.text = "Your Best: " + string.Format("{0:00}:{1:00}:{2:000}",
                        (int)personalBest / 60,
                        (int)personalBest % 60,
                        (personalBest * 1000) % 1000);
        }
    }

    void displayPanel(string panelName)
    {
        // Both panels are hidden first so at most one is visible. A name that matches neither
        // leaves both hidden.
        forestPanel.SetActive(false);
        depthsPanel.SetActive(false);

        if (panelName == "forest")
        {
            forestPanel.SetActive(true);
        } else if (panelName == "depths")
        {
            depthsPanel.SetActive(true);
        }
    }
}
