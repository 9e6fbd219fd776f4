/*
 * Checks the game's leaderboard traffic against ScoreServer: uploading a finish time, listing
 * scores per level, and what shows when nothing answers. The game's requests go through
 * HttpClient.DefaultProxy, so Play.Proxy decides whether they reach the server or a dead port.
 * Network answers take real time, so results are awaited with Until rather than fixed waits.
 */
using System.Globalization;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using Xunit;
using static Play;

// Each test starts the stand-in leaderboard server on a free loopback port
public class LeaderboardTests : System.IDisposable
{
    /// <summary>
    /// Captured per test instance so Dispose can undo CommaDecimals.
    /// </summary>
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    // A locale such as German: a comma before decimals, dots between thousands
    static void CommaDecimals()
    {
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
    }

    public LeaderboardTests()
    {
        int port = FreePort();
        // Background, so the accept loop, which never returns, does not keep the test process
        // alive; the sleep gives it time to bind before any request.
        new Thread(() => ScoreServer.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
        Thread.Sleep(200);
        Proxy(port);
    }

    public void Dispose()
    {
        // The server thread keeps running, so the proxy is moved to a dead port for the next test.
        NoServer();
        CultureInfo.CurrentCulture = culture;
    }

    [Fact]
    public void AFinishInBloodyForestUploadsTheTimeAndShowsItAsTheWorldRecord()
    {
        CommaDecimals();
        Start("BloodyForest");
        Host.Find("Finish").SetActive(true);
        Do("touch Player Finish");
        Until(() => Text("WorldRecord") != "");
        Do("wait 5.5");
        // Meaty is the name Play.Start saves, and this run's time is the only score uploaded.
        Assert.Equal("World Record\nMeaty - " + Text("CurrentTime").Substring("Your Time\n".Length), Text("WorldRecord"));
        Assert.True(Active("WorldRecordNotice"));
    }

    [Fact]
    public void TheMainMenuListsTheScoresOfEachLevelFastestFirst()
    {
        // The host name is never resolved: the proxy receives the full URL and ScoreServer matches
        // only the end of its path.
        using (HttpClient client = new HttpClient())
            foreach (string score in new[] { "Slow&time=80.5&level=BloodyForest", "Fast&time=40.25&level=BloodyForest", "Deep&time=100&level=FieryDepths" })
                client.GetStringAsync("http://scores.example/supermeatball/addscore.php?username=" + score).Wait();
        // ScoreServer writes times with a dot, so these are read back under a comma culture.
        CommaDecimals();
        Start("MainMenu");
        Until(() => Text("DepthsScore1") != "");
        // Filtered by level and ordered by time: 40.25 shows as 00:40:250, 80.5 as 01:20:500, and
        // the third forest row stays empty.
        Assert.Equal(("1. 00:40:250 - Fast", "2. 01:20:500 - Slow", "", "1. 01:40:000 - Deep"),
            (Text("ForestScore1"), Text("ForestScore2"), Text("ForestScore3"), Text("DepthsScore1")));
        Assert.False(Active("ErrorBox"));
    }

    [Fact]
    public void WithNoServerTheMenuShowsItsErrorBoxAndAFinishCannotShowTheRecord()
    {
        NoServer();
        Start("MainMenu");
        Until(() => Active("ErrorBox"));
        Start("FieryDepths");
        Do("touch Player Finish");
        Until(() => Text("WorldRecord") != "");
        Assert.Equal("World Record\nConnection could not have been established", Text("WorldRecord"));
    }
}
