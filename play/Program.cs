/*
 * Drives the game with no window from a script on standard input. Main registers the scenes, loads
 * scene 0, then reads one move per line, echoes it after "> " and passes its words to Run. Each
 * move becomes calls to Engine.Frame of 0.02 s each. Input state is set before those frames and
 * cleared after them, so components see a key or touch for exactly those frames. A failing move
 * prints "? " and its message, and the loop goes on. Only "quit", the end of input or
 * Application.isQuitting end the loop.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part. Loads scene 0 and runs frames of 0.02 s, reading the
/// player's moves from standard input, one a line (see the README).
/// </summary>
public static class Program
{
    /// <summary>
    /// Length in seconds of every simulated frame; Frames divides durations by it.
    /// </summary>
    public const float Step = 0.02f;
    /// <summary>
    /// How many entries of Engine.events Show has already printed, so each Show prints only newer
    /// ones.
    /// </summary>
    static int shown;

    public static void Main()
    {
        Scenes.Register();
        Engine.LoadScene(0);
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            string[] move = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines starting with # are skipped without an echo or a frame.
            if (move.Length == 0 || move[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Run(move)) break;
            }
            catch (Exception e)
            {
                // Methods invoked through reflection wrap their exceptions in
                // TargetInvocationException, so the inner message is the one that names the real
                // failure.
                Console.WriteLine("? " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>Plays one move; false for quit.</summary>
    public static bool Run(params string[] move)
    {
        // A move with too few words throws on move[1] or move[2], and Main prints that as a "? "
        // line.
        switch (move[0])
        {
            case "wait":
                Frames(Number(move[1]));
                break;
            case "hold":
                Input.held.Add(Key(move[1]));
                // The key stays held for the rounded number of frames, then one more frame runs so
                // the release is seen; "hold Space 0.1" gives 5 held frames plus 1.
                Frames(Number(move[2]));
                Input.held.Remove(Key(move[1]));
                Engine.Frame(Step);
                break;
            // The key is down for exactly one frame and up on the next.
            case "press":
                Input.held.Add(Key(move[1]));
                Engine.Frame(Step);
                Input.held.Remove(Key(move[1]));
                Engine.Frame(Step);
                break;
            case "tap":
                // Clicks the screen point of the named object's world position; an unknown name
                // makes Find return null and the move fails.
                Input.Click(Camera.main.WorldToScreenPoint(GameObject.Find(move[1]).transform.position));
                Engine.Frame(Step);
                break;
            case "drag":
                Touch(TouchPhase.Began, 0);
                // Seven frames in all: Began, five Moved frames each carrying a fifth of the
                // distance ("drag 100" gives dx 20 five times), then Ended.
                for (int i = 0; i < 5; i++) Touch(TouchPhase.Moved, Number(move[1]) / 5);
                Touch(TouchPhase.Ended, 0);
                break;
            case "click":
                Click(move[1], move.Length > 2 ? move[2] : null);
                Engine.Frame(Step);
                break;
            case "send":
                GameObject.Find(move[1]).SendMessage(move[2]);
                Engine.Frame(Step);
                break;
            case "show":
                Show();
                break;
            case "prefs":
                foreach (var p in PlayerPrefs.All) Console.WriteLine("  " + p.Key + " = " + p.Value);
                break;
            case "quit":
                return false;
            default:
                Console.WriteLine("? unknown move " + move[0]);
                break;
        }
        return true;
    }

    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static KeyCode Key(string name) { return Enum.Parse<KeyCode>(name, true); }

    static void Frames(float seconds)
    {
        // The frame count is rounded and is at least 1: 0.05 s gives 2.5, which Math.Round takes
        // to 2, and 0 s still runs one frame.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / Step)); i++) Engine.Frame(Step);
    }

    static void Touch(TouchPhase phase, float dx)
    {
        // Replaces the touch list with a single touch that moves only along x; the list is left as
        // it is after the frame.
        Input.touches = new[] { new Touch { phase = phase, deltaPosition = new Vector2(dx, 0) } };
        Engine.Frame(Step);
    }

    /// <summary>A UI button's OnClick: the public method on the first active component that has it.</summary>
    static void Click(string method, string arg)
    {
        // ToList takes the components before anything is invoked, so objects the method creates or
        // deactivates do not change the loop; Engine.Objects order decides which match comes
        // first.
        foreach (MonoBehaviour b in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
        {
            // Matches on name and parameter count only: none without an argument, one with it; of
            // several such methods, the first GetMethods returns is used.
            MethodInfo m = b.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            // The text argument is converted to the parameter's type with the invariant culture,
            // so "2" becomes int 2 and "0.5" a float.
            m.Invoke(b, arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) });
            return;
        }
        Console.WriteLine("? no active component has " + method);
    }

    static void Show()
    {
        Console.WriteLine("  scene " + Engine.sceneIndex);
        foreach (Text t in Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Text>()).Where(t => t != null))
            Console.WriteLine("  " + t.name + ": " + t.text);
        // Prints only the events added since the last Show.
        foreach (string e in Engine.events.Skip(Math.Min(shown, Engine.events.Count))) Console.WriteLine("  " + e);
        shown = Engine.events.Count;
    }
}
