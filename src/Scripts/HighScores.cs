/*
 * Exchanges scores with a remote server over HTTP GET and passes the parsed results to the
 * DisplayLeaderboard on the same GameObject. Awake stores this instance in a static field, and the
 * static AddNewHighScore uses that field, so Awake must run before any upload. A successful upload
 * is followed by a download. inGameScore selects the download mode: the current scene's world
 * record, or scores for all levels. Responses are newline-separated lines of '|'-separated fields,
 * parsed into the list fields that are then passed to the display.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class HighScores : MonoBehaviour
{
    private const string addScoreURL = "http://scores.example/supermeatball/addscore.php?";
    private const string getScoreURL = "http://scores.example/supermeatball/getscores.php?";

    private DisplayLeaderboard displayLeaderboard;
    private MD5 md5;

    /// <summary>
    /// Whichever instance ran Awake last receives every AddNewHighScore call.
    /// </summary>
    static HighScores highScore;
    public Highscore[] highscoreList;

    public WorldRecord[] worldRecordList;

    [SerializeField] bool inGameScore;
    [SerializeField] bool getScoresAtBeginning;

    void Awake()
    {
        displayLeaderboard = GetComponent<DisplayLeaderboard>();
        md5 = new MD5();

        highScore = this;

        // Get new high scores on leaderboards
        if(getScoresAtBeginning)
        {
            DisplayLeaderboard(0f);
        }
    }

    public static void AddNewHighScore(string username, float time, string levelName)
    {
        highScore.StartCoroutine(highScore.UploadNewHighScore(username, time, levelName));
    }

    IEnumerator UploadNewHighScore(string username, float playerTime, string levelName)
    {
        // The invariant culture keeps '.' as the decimal separator, so the text that is hashed is
        // the same text sent in the query.
        string time = playerTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
        // The hash covers username, time text and secretKey, joined in that order, and is sent as
        // the hash parameter.
        string hash = md5.Md5Sum(username + time + secretKey);
        WWW hs_get = new WWW(addScoreURL + "username=" + WWW.EscapeURL(username) + "&time=" + time + "&level=" + WWW.EscapeURL(levelName) + "&hash=" + hash);

        // Yielding the WWW suspends the coroutine until the request finishes.
        yield return hs_get;

        if (string.IsNullOrEmpty(hs_get.error))
        {
            DisplayLeaderboard(playerTime);
        } else
        {
            // On upload failure, worldRecordList may still be null or hold earlier data;
            // DisplayWorldRecord does not read it when error is true.
            displayLeaderboard.DisplayWorldRecord(worldRecordList, playerTime, true);
        }
    }

    public void DisplayLeaderboard(float playerTime)
    {
        StartCoroutine(DownloadHighScores(playerTime));
    }

    IEnumerator DownloadHighScores(float playerTime)
    {
        WWW hs_get;

        // In game, the active scene's name is the level key; the menu requests "all" levels
        // instead.
        if (inGameScore)
        {
            hs_get = new WWW(getScoreURL + "levelName=" + WWW.EscapeURL(SceneManager.GetActiveScene().name));
        } else
        {
            hs_get = new WWW(getScoreURL + "levelName=all");
        }

        yield return hs_get;

        if (string.IsNullOrEmpty(hs_get.error))
        {
            if (inGameScore) {
                // Parsing must come first, because the display reads the freshly replaced
                // worldRecordList field.
                FormatWorldRecord(hs_get.text);
                displayLeaderboard.DisplayWorldRecord(worldRecordList, playerTime, false);
            } else
            {
                FormatHighScores(hs_get.text);
                displayLeaderboard.OnHighscoresDownloaded(highscoreList, false);
            }
        } else
        {
            if (inGameScore)
            {
                displayLeaderboard.DisplayWorldRecord(worldRecordList, playerTime, true);
            } else
            {
                // highscoreList may be null or stale here; OnHighscoresDownloaded reads it only
                // when error is false.
                displayLeaderboard.OnHighscoresDownloaded(highscoreList, true);
            }
        }
    }

    void FormatWorldRecord(string textStream)
    {
        // RemoveEmptyEntries drops the empty piece after a trailing newline. For example,
        // "Ann|75.5\nBob|80\n" gives two records: Ann at 75.5 and Bob at 80.
        string[] entries = textStream.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        worldRecordList = new WorldRecord[entries.Length];

        for (int i = 0; i < entries.Length; i++)
        {
            string[] entryInfo = entries[i].Split(new char[] { '|' });
            string username = entryInfo[0];
            // A line without '|' throws IndexOutOfRangeException, and a non-numeric time throws
            // FormatException; either one ends the coroutine.
            float time = float.Parse(entryInfo[1], System.Globalization.CultureInfo.InvariantCulture);

            worldRecordList[i] = new WorldRecord(username, time);
        }
    }

    void FormatHighScores(string textStream)
    {
        string[] entries = textStream.Split(new char[] { '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        highscoreList = new Highscore[entries.Length];

        for (int i = 0; i < entries.Length; i++)
        {
            string[] entryInfo = entries[i].Split(new char[] { '|' });
            string username = entryInfo[0];
            float time = float.Parse(entryInfo[1], System.Globalization.CultureInfo.InvariantCulture);
            // The third field is the level name, which DisplayLeaderboard compares by exact
            // string.
            string levelName = entryInfo[2];

            highscoreList[i] = new Highscore(username, time, levelName);
        }
    }

    /// <summary>
    /// Appended after username and time when computing the upload hash.
    /// </summary>
    private string secretKey = "YOUR_SECRET_KEY";
}

public struct Highscore
{
    public string username;
    public float time;
    public string levelName;

    public Highscore (string _username, float _time, string _levelName)
    {
        username = _username;
        time = _time;
        levelName = _levelName;
    }
}

public struct WorldRecord
{
    public string username;
    public float time;
    public WorldRecord(string _username, float _time)
    {
        username = _username;
        time = _time;
    }
}
