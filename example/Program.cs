// The start: plays Unity's part on the Unity stand-in (stubs/UnityEngine). It builds the scenes (Scenes.cs),
// starts in MainMenu, reads one command a line from standard input, runs frames of a fixed time and prints
// the scene's name and the texts that changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the engine from text commands. Run loads MainMenu and passes each non-blank input line to
/// Execute. Execute snapshots every TextMeshProUGUI text, carries out the command, advances frames
/// and returns the scene name plus the texts that changed. The static constructor registers the
/// scene builders and, after each load, delivers Scenes.restingContacts through Touch. The shared
/// quit flag stops both the input loop and Frames; the quit command or Application.quitting sets
/// it, and Start clears it.
/// </summary>
public static class Host
{
    public const float FrameTime = 0.02f;
    /// <summary>
    /// When true, each frame also sleeps 20 ms, so a run keeps wall-clock pace.
    /// </summary>
    public static bool realTime = true;
    private static bool quit;

    static Host()
    {
        Scenes.Register();
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // These contacts are delivered once the scene's builder has run, then cleared so the
            // next load does not replay them.
            foreach ((string a, string b, Vector2 normal) in Scenes.restingContacts) Touch(Find(a), Find(b), normal, true);
            Scenes.restingContacts.Clear();
        };
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Console.WriteLine("Super Meatball. Commands: click NAME | type NAME TEXT | focus NAME | key KEY | hold KEY | release KEY | wait SECONDS");
        Console.WriteLine("  | touch A B [NX NY] | leave A B | move NAME X Y | show NAME | quit");
        Run(Console.In, Console.Out);
    }

    public static void Run(TextReader input, TextWriter output)
    {
        Start("MainMenu");
        // An empty snapshot makes the first report list every text that is not empty.
        output.Write(Report(new Dictionary<string, string>()));
        string line;
        while (!quit && (line = input.ReadLine()) != null)
            if (line.Trim() != "") output.Write(Execute(line.Trim()));
    }

    public static void Start(string scene)
    {
        // A leftover quit would make Frames run nothing and end Run's loop at once.
        quit = false;
        SceneManager.LoadScene(scene);
        // One frame gives the new scene's scripts their Start and a first Update before the first
        // report.
        Frames(1);
    }

    public static string Execute(string line)
    {
        Dictionary<string, string> before = Texts();
        // The line is split into at most three words, so the third keeps the rest of the line:
        // 'type NameInput big meat' sets the field to 'big meat', and for move the '3 4' is split
        // again.
        string[] word = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string shown = "";
        try
        {
            switch (word[0])
            {
                case "click": Click(word[1]); break;
                case "type": Find(word[1]).GetComponent<InputField>().text = word.Length > 2 ? word[2] : ""; break;
                case "focus": Find(word[1]).GetComponent<InputField>().isFocused = true; break;
                // The key is down for one frame, then up; with the frame that runs after the
                // switch, key advances two frames.
                case "key": Input.SetKey(Key(word[1]), true); Frames(1); Input.SetKey(Key(word[1]), false); break;
                case "hold": Input.SetKey(Key(word[1]), true); break;
                case "release": Input.SetKey(Key(word[1]), false); break;
                // This is one frame less, since a frame runs after the switch: wait 1 gives
                // round(1 / 0.02) = 50, so 49 frames here plus that one, and wait 0 still runs one
                // frame.
                case "wait": Frames((int)Math.Round(Number(word[1]) / FrameTime) - 1); break;
                case "touch":
                case "leave":
                    // The line is split anew because the normal needs words four and five; without
                    // them the normal is zero and velocities are left alone. The touch runs as the
                    // frame's physics, between FixedUpdate and Update, and no extra frame follows.
                    string[] args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Vector2 normal = args.Length > 4 ? new Vector2(Number(args[3]), Number(args[4])) : new Vector2(0f, 0f);
                    GameObject first = Find(args[1]), second = Find(args[2]);
                    Frames(1, () => Touch(first, second, normal, word[0] == "touch"));
                    return Report(before);
                case "move":
                    string[] at = word[2].Split(' ');
                    Find(word[1]).transform.position = new Vector3(Number(at[0]), Number(at[1]), 0f);
                    break;
                // Show runs no frame, so it prints the state as the last command left it.
                case "show": shown = Show(Find(word[1])); break;
                case "quit": quit = true; return "";
                default: return "Unknown command: " + line + "\n";
            }
            if (word[0] != "show") Frames(1);
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is NullReferenceException || e is ArgumentException || e is FormatException)
        {
            return "Can't do '" + line + "': " + e.Message + "\n";
        }
        return Report(before) + shown + (quit ? "Application quit\n" : "");
    }

    // Runs frames; the camera's view decides what is visible
    public static void Frames(int count, Action physics = null)
    {
        // A sprite counts as visible when it is enabled, active and at most 9 units across and 5
        // up or down from the camera: with the camera at x 0, a sprite at x 9 is visible and one
        // at x 10 is not. Without a Camera object, isVisible keeps its last value.
        for (int i = 0; i < count && !quit; i++)
        {
            GameObject camera = Engine.Find("Camera");
            foreach (GameObject o in Engine.objects)
                if (o.GetComponent<SpriteRenderer>() is SpriteRenderer sprite && camera != null)
                    sprite.isVisible = sprite.enabled && o.activeInHierarchy
                        && Math.Abs(o.transform.position.x - camera.transform.position.x) <= 9f
                        && Math.Abs(o.transform.position.y - camera.transform.position.y) <= 5f;
            Engine.Step(FrameTime, physics);
            if (realTime) Thread.Sleep((int)(FrameTime * 1000));
        }
    }

    // The physics' part: a collision, or a trigger when either collider is one, delivered to both objects
    public static void Touch(GameObject first, GameObject second, Vector2 normal, bool enter)
    {
        Collider2D firstCollider = first.GetComponent<Collider2D>(), secondCollider = second.GetComponent<Collider2D>();
        // Entering needs both colliders enabled; leaving is delivered either way.
        if (enter && (!firstCollider.enabled || !secondCollider.enabled)) return;
        if (firstCollider.isTrigger || secondCollider.isTrigger)
        {
            string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            first.SendMessage(message, secondCollider);
            second.SendMessage(message, firstCollider);
        }
        else
        {
            // A body that comes to rest against a surface stops moving along its normal
            if (enter && first.GetComponent<Rigidbody2D>() is Rigidbody2D body)
                body.velocity -= normal * (body.velocity.x * normal.x + body.velocity.y * normal.y);
            string message = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
            first.SendMessage(message, new Collision2D(second, normal));
            second.SendMessage(message, new Collision2D(first, -normal));
        }
    }

    /// <summary>
    /// An active match wins over an inactive one of the same name; no match at all throws
    /// ArgumentException, which Execute reports.
    /// </summary>
    public static GameObject Find(string name) =>
        Engine.objects.Find(o => o.name == name && o.activeInHierarchy) ?? Engine.Find(name) ?? throw new ArgumentException("no object named " + name);

    static void Click(string name)
    {
        // A click unfocuses every input field first; then an active toggle flips, and anything
        // else is clicked as a Button.
        foreach (GameObject o in Engine.objects)
            if (o.GetComponent<InputField>() is InputField field) field.isFocused = false;
        GameObject target = Find(name);
        if (target.GetComponent<Toggle>() is Toggle toggle && target.activeInHierarchy) toggle.isOn = !toggle.isOn;
        else target.GetComponent<Button>().Click();
    }

    static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);
    /// <summary>
    /// Invariant culture, so '0.5' parses the same on any locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static Dictionary<string, string> Texts()
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        foreach (GameObject o in Engine.objects)
            if (o.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text) texts[o.name] = text.text;
        return texts;
    }

    static string Report(Dictionary<string, string> before)
    {
        string report = "[" + SceneManager.GetActiveScene().name + "]\n";
        foreach (KeyValuePair<string, string> text in Texts())
            if (before.TryGetValue(text.Key, out string old) ? old != text.Value : text.Value != "")
                report += "  " + text.Key + ": " + text.Value.Replace("\n", " / ") + "\n";
        return report;
    }

    static string Show(GameObject o)
    {
        string shown = "  " + o.name + ": active " + o.activeInHierarchy + ", position " + o.transform.position + ", rotation " + o.transform.rotation.eulerAngles;
        if (o.GetComponent<Rigidbody2D>() is Rigidbody2D body) shown += ", velocity " + body.velocity + ", gravity " + Physics2D.gravity;
        if (o.GetComponent<Animator>() is Animator animator) shown += ", WallSlideRight " + animator.GetBool("WallSlideRight");
        if (o.GetComponent<Button>() is Button button) shown += ", interactable " + button.interactable;
        if (o.GetComponent<Toggle>() is Toggle toggle) shown += ", on " + toggle.isOn;
        if (o.GetComponent<CanvasGroup>() is CanvasGroup overlay) shown += ", alpha " + overlay.alpha.ToString("0.00");
        return shown + "\n";
    }
}
