/*
 * Renders leaderboard data into TextMeshPro UI. In game it shows one world-record line and a
 * notice when the player's time matches or beats that record; in the main menu it fills ranked
 * score rows for two levels. Results arrive from HighScores with an error flag, and on error a
 * connection message or an error box is shown instead. Two counters track the next free row per
 * level; they are reset on each menu download, so rows fill in arrival order and stop once a
 * level's text array is full.
 */
using UnityEngine;
using TMPro;

public class DisplayLeaderboard : MonoBehaviour
{
    [Header("Main Menu")]
    [SerializeField] GameObject errorMessageBox;
    [SerializeField] TextMeshProUGUI[] bloodyForestScores;
    [SerializeField] TextMeshProUGUI[] fieryDepthsScores;

    [Header("In Game")]
    [SerializeField] TextMeshProUGUI worldRecordText;
    [SerializeField] GameObject worldRecordNotice;

    /// <summary>
    /// Next free row in bloodyForestScores, which is also the displayed rank minus one.
    /// </summary>
    int bloodyNumber;
    int depthsNumber;

    public void DisplayWorldRecord(WorldRecord[] worldRecordList, float playerTime, bool error)
    {
        // On success, worldRecordList needs at least one entry, because index 0 is read without a
        // length check.
        if (!error)
        {
            // This is the highest time at the moment (the first on the list), therefore order of elements matter in order of this to work properly.
            worldRecordText.text = "World Record\n" + worldRecordList[0].username + " - " + string.Format("{0:00}:{1:00}:{2:000}",
                            (int)worldRecordList[0].time / 60,
                            (int)worldRecordList[0].time % 60,
                            (worldRecordList[0].time * 1000) % 1000);

            // Player's time has smaller time (faster score) than the world record, therefore world record can be broken.
            if (playerTime <= worldRecordList[0].time)
            {
                // The notice is only switched on here and is never switched off by this class.
                worldRecordNotice.SetActive(true);
            }
        } else
        {
            worldRecordText.text = "World Record\nConnection could not have been established";
        }
    }

    public void OnHighscoresDownloaded(Highscore[] highscoreList, bool error)
    {
        if (!error)
        {
            // Resetting before the loop makes a repeated download overwrite rows from the top
            // instead of continuing below the old ones.
            bloodyNumber = 0;
            depthsNumber = 0;

            for (int i = 0; i < highscoreList.Length; i++)
            {
                // The level names must match exactly, and entries for any other level are skipped.
                if (highscoreList[i].levelName == "BloodyForest")
                {
                    AddForestList(highscoreList[i].username, highscoreList[i].time);
                }
                else if (highscoreList[i].levelName == "FieryDepths")
                {
                    AddDepthsList(highscoreList[i].username, highscoreList[i].time);
                }
            }
        }
        else
        {
            errorMessageBox.SetActive(true);
        }
    }

    void AddForestList(string username, float time)
    {
        // Entries beyond the number of text rows are dropped without any message.
        if (bloodyForestScores.Length > bloodyNumber)
        {
            bloodyForestScores[bloodyNumber].text = (bloodyNumber + 1).ToString() + ". ";
            // The (int) cast applies to time before the division. For example, 75.5 gives 75 / 60
            // = 1, 75 % 60 = 15 and 75500 % 1000 = 500, so the first row reads "1. 01:15:500 -
            // name".
            bloodyForestScores[bloodyNumber].text += string.Format("{0:00}:{1:00}:{2:000}",
                            (int)time / 60,
                            (int)time % 60,
                            (time * 1000) % 1000) + " - " + username;
            bloodyNumber++;
        }
    }

    void AddDepthsList(string username, float time)
    {
        if (fieryDepthsScores.Length > depthsNumber)
        {
            // This mirrors AddForestList, using the FieryDepths rows and counter.
            fieryDepthsScores[depthsNumber].text = (depthsNumber + 1).ToString() + ". ";
            fieryDepthsScores[depthsNumber].text += string.Format("{0:00}:{1:00}:{2:000}",
                            (int)time / 60,
                            (int)time % 60,
                            (time * 1000) % 1000) + " - " + username;
            depthsNumber++;
        }
    }
}
