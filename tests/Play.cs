// Each test plays the start's scenes (example/) through its commands, with fresh saved settings.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Helpers the tests import with using static; each command goes to Host, and Start resets the
/// settings, name, time scale, gravity and keys the game leaves behind.
/// </summary>
static class Play
{
    /// <summary>
    /// Runs before the first helper is used, so no test reaches a leftover ScoreServer.
    /// </summary>
    static Play()
    {
        Host.realTime = false;
        NoServer();
    }

    /// <summary>
    /// A null username plays a new player; prefs runs after the defaults so it can override them.
    /// Gravity is reset because FlipGravity changes the global value.
    /// </summary>
    public static void Start(string scene, string username = "Meaty", Action prefs = null)
    {
        PlayerPrefs.DeleteAll();
        if (username != null) PlayerPrefs.SetString("Username", username);
        MainMenu.username = username ?? "";
        prefs?.Invoke();
        Time.timeScale = 1f;
        Physics2D.gravity = new Vector2(0f, -9.81f);
        foreach (KeyCode key in Enum.GetValues<KeyCode>()) Input.SetKey(key, false);
        Host.Start(scene);
    }

    /// <summary>
    /// Returns every command's output joined, for tests that look for logged text.
    /// </summary>
    public static string Do(params string[] commands)
    {
        string output = "";
        foreach (string command in commands) output += Host.Execute(command);
        return output;
    }

    public static string Scene => SceneManager.GetActiveScene().name;
    public static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    public static string Text(string name) => Get<TextMeshProUGUI>(name).text;
    public static bool Active(string name) => Host.Find(name).activeInHierarchy;
    public static Vector3 Position(string name) => Host.Find(name).transform.position;

    // Runs frames until the condition holds: an answer from the network takes real time
    public static void Until(Func<bool> condition)
    {
        // Up to 500 frames with 10 ms sleeps, at least about 5 s of real time, then the condition
        // is asserted once more.
        for (int i = 0; i < 500 && !condition(); i++)
        {
            Host.Frames(1);
            Thread.Sleep(10);
        }
        Assert.True(condition());
    }

    public static int FreePort()
    {
        // Port 0 lets the system pick a free port; the listener is stopped so the caller can bind
        // it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Points the game's requests at 127.0.0.1, as http_proxy does for the start
    public static void Proxy(int port) => HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    /// <summary>
    /// A port just freed, so the game's requests fail to connect.
    /// </summary>
    public static void NoServer() => Proxy(FreePort());
}
