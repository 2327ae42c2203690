/*
 * Turns one typed line into a game action: the first word picks the command and the rest are its
 * arguments, with numbers parsed in the invariant culture. Key presses, clicks and help text take
 * effect and then one Host.Frame runs. Tap, wait and screen run their own frames and return early,
 * and quit runs no frame. Tap, Click and PrintScreen all use Buttons, which lists the active,
 * interactable buttons among Host.Objects.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// play's typed commands. Each runs at least one frame.
/// </summary>
public static class Commands
{
    public static void Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank line has no words, so it falls through to the help text.
        switch (0 == words.Length ? "" : words[0])
        {
            case "left":
            case "right":
                Input.PressKey(words[0]);
                break;
            case "esc":
                Input.PressKey("escape");
                break;
            case "key":
                // Arguments are read by index, so a missing argument throws
                // IndexOutOfRangeException, and a word that is not a number makes float.Parse
                // throw.
                Input.PressKey(words[1]);
                break;
            case "tap":
                Tap(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                return;
            case "click":
                Click(words[1]);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "screen":
                Host.Frame();
                PrintScreen();
                return;
            case "quit":
                Application.Quit();
                return;
            default:
                Console.WriteLine("commands: left, right, esc, key K, tap X Y, click NAME, wait S, screen, quit");
                break;
        }
        Host.Frame();
    }

    public static void Wait(float seconds)
    {
        // Seconds become whole frames at the current deltaTime, with at least one: 0.5 s at 1/60 s
        // per frame gives 30 frames. The loop ends early once Host.HasQuit is set.
        int frames = Math.Max(1, (int)Math.Round(seconds / Time.deltaTime));
        for (int i = 0; i < frames && !Host.HasQuit; i++)
        {
            Host.Frame();
        }
    }

    /// <summary>
    /// A touch at a screen pixel: the game sees it in a frame, then a UI button under it is clicked
    /// on release, as the event system does, if it is still there.
    /// </summary>
    private static void Tap(float x, float y)
    {
        Input.Tap(x, y);
        // The hit is chosen before the frame runs and clicked only if it is still listed
        // afterwards, so a button that the tap's own frame hides or disables is skipped. A miss
        // gives null, and Buttons never contains null.
        Button hit = Buttons().FirstOrDefault(b => b.GetComponent<RectTransform>().rect.Contains(new Vector2(x, y)));
        Host.Frame();
        if (Buttons().Contains(hit))
        {
            hit.onClick.Invoke();
        }
    }

    private static void Click(string name)
    {
        Button button = Buttons().FirstOrDefault(b => b.gameObject.name == name);
        if (null == button)
        {
            Console.WriteLine("no active button " + name);
            return;
        }
        button.onClick.Invoke();
    }

    private static Button[] Buttons()
    {
        return Host.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>()).Where(b => null != b && b.interactable).ToArray();
    }

    public static void PrintScreen()
    {
        // Both lookups expect an object tagged GameController and one tagged Player.
        GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        Console.WriteLine("state: " + gc.State + (gc.IsPlaying ? " (playing)" : ""));
        Console.WriteLine("player: " + GameObject.FindGameObjectWithTag("Player").transform.position);
        foreach (GameObject o in Host.Objects.Where(o => o.activeInHierarchy))
        {
            Text t = o.GetComponent<Text>();
            if (null != t && !string.IsNullOrEmpty(t.text))
            {
                Console.WriteLine(o.name + ": " + t.text);
            }
        }
        Console.WriteLine("buttons: " + string.Join(", ", Buttons().Select(b => b.gameObject.name)));
    }
}
