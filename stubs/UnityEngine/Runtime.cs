// A stand-in for Unity, written for this project (not Unity's code): time, input, saved settings,
// the plain physics and rendering components (values only, nothing simulated), WWW and Application.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { Space, A, D, LeftArrow, RightArrow, Escape, Alpha1, Alpha2, Alpha3, Keypad1, Keypad2, Keypad3 }

    // The keys held, and those pressed or released in this frame, as the host sets them
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key)) pressed.Add(key);
            else if (!down && held.Remove(key)) released.Add(key);
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            released.Clear();
        }
    }

    // Kept in memory
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
        public static void SetString(string key, string value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
    }

    public class Rigidbody2D : Component { public Vector2 velocity; }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A fixed flag that stays true unless code sets it, whereas Unity's isVisible is read-only
        /// and follows whether any camera renders the sprite.
        /// </summary>
        public bool isVisible = true;
    }

    public struct AnimatorStateInfo { public float length; }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        // Every state plays for one second
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = 1f };
    }

    public class Collider2D : Behaviour { public bool isTrigger; }
    public class BoxCollider2D : Collider2D { }

    public struct ContactPoint2D { public Vector2 normal; }

    public class Collision2D
    {
        public readonly GameObject gameObject;
        public readonly ContactPoint2D[] contacts;
        public Collision2D(GameObject other, Vector2 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }
    }

    // A full-screen overlay's opacity
    public class CanvasGroup : Behaviour { public float alpha = 1f; }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Application
    {
        public static event Action quitting;
        /// <summary>
        /// Only prints the address in this stub, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        /// <summary>
        /// Only raises the quitting event in this stub and the program keeps running, whereas a
        /// Unity player shuts down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    // A real HTTP GET; done when the answer or the failure is in
    public class WWW
    {
        private volatile bool done;
        private string body = "", failure;

        public WWW(string url)
        {
            Task.Run(async () =>
            {
                try
                {
                    using HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                    using HttpResponseMessage response = await client.GetAsync(url);
                    body = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
            });
        }

        public bool isDone => done;
        public string text => body;
        public string error => failure;
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
