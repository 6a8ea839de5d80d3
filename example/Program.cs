// The Unity player's part: loads the scene, runs the frames and feeds the mouse and keys from typed commands.
using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Resets the engine loop, then seeds UnityEngine.Random so a given seed repeats the same
    /// random rolls. Scene.Register has to run before LoadScene(0), because index 0 only becomes
    /// the Game scene, built by Scene.BuildGame, once it is registered.
    /// </summary>
    public Host(int seed)
    {
        EngineLoop.Reset();
        UnityEngine.Random.InitState(seed);
        global::Scene.Register();
        SceneManager.LoadScene(0);
    }

    // Runs the commands, one a line, and returns all that the game printed meanwhile.
    public string Run(string commands)
    {
        // Console.Out is swapped for a StringWriter so that everything written through Console
        // during these commands is captured and returned. The finally block restores the old
        // writer even when a command throws. Unlike Main, this method does not catch exceptions,
        // so they reach the caller.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var line in commands.Split('\n'))
            {
                // Trim also strips the '\r' left over from CRLF input, which would otherwise stay
                // attached to the last word.
                Execute(line.Trim());
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    public void Execute(string line)
    {
        // Splits into at most two parts, the command word and the rest. For example, "mouse 10 20"
        // gives "mouse" and "10 20", and "show Health Fill" keeps the whole filter, spaces
        // included. A blank line gives no words and does nothing.
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // When there is no argument, the empty string is used. For show this matches every line,
        // because Contains("") is true.
        string argument = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // Uses the invariant culture so that "0.5" parses the same under any locale. A bad
                // number throws FormatException, which Main reports.
                EngineLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "mouse":
                // Runs one frame after moving the pointer so the game reads the new position
                // before any press that follows.
                Input.SetMousePosition(ScreenPoint(argument));
                EngineLoop.Frame();
                break;
            case "down":
            case "up":
                // Both commands set the held state of the left mouse button, then advance one
                // frame.
                Input.SetKey(KeyCode.Mouse0, words[0] == "down");
                EngineLoop.Frame();
                break;
            case "key":
                // Parses the key name without regard to case, so "q" gives KeyCode.Q. An unknown
                // name throws ArgumentException. The key is held for exactly one frame and
                // released in the next.
                var key = Enum.Parse<KeyCode>(argument, true);
                Input.SetKey(key, true);
                EngineLoop.Frame();
                Input.SetKey(key, false);
                EngineLoop.Frame();
                break;
            case "click":
                // A click is a move, a press and a release, so it advances three frames in all.
                Execute("mouse " + argument);
                Execute("down");
                Execute("up");
                break;
            case "show":
                Show(argument);
                break;
            default:
                Console.WriteLine($"Unknown command: {line}");
                break;
        }
    }

    /// <summary>
    /// Turns a command argument into a screen-space point. If the argument is two words and the
    /// first parses as a number, the two words are used as pixel x and y. Because the second word
    /// goes through float.Parse, an input such as "10 abc" throws FormatException. Any other
    /// argument is treated as an object name, such as "StartButton".
    /// </summary>
    private static Vector3 ScreenPoint(string argument)
    {
        string[] numbers = argument.Split(' ');
        if (numbers.Length == 2 && float.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
        {
            return new Vector3(x, float.Parse(numbers[1], CultureInfo.InvariantCulture), 0f);
        }
        // GameObject.Find only returns active objects, so hidden panels cannot be targeted.
        var target = GameObject.Find(argument);
        if (target == null)
        {
            throw new ArgumentException($"No active object named {argument}");
        }
        // UI objects are placed directly in screen pixels (see Scene.Ui), so their position is
        // used as it is. World objects are projected through the camera tagged MainCamera.
        return target.transform is RectTransform ? target.transform.position : Camera.main.WorldToScreenPoint(target.transform.position);
    }

    private static void Show(string filter)
    {
        // Walks the root objects of every loaded scene in order, including the additively loaded
        // Arena, and prints the matching lines depth-first.
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
            {
                Show(root.transform, root.name, filter);
            }
        }
    }

    /// <summary>
    /// An inactive object is skipped together with its whole subtree. Each object gives at most one
    /// line: text wins over image, and image wins over a world object. An empty text prints
    /// nothing, but its children are still visited.
    /// </summary>
    private static void Show(Transform transform, string path, string filter)
    {
        if (!transform.gameObject.activeInHierarchy)
        {
            return;
        }
        string line = null;
        if (transform.TryGetComponent(out TMP_Text text))
        {
            // Newlines become " | " so that a multi-line label still takes up a single output
            // line.
            line = string.IsNullOrEmpty(text.text) ? null : $"text {path}: {text.text.Replace("\n", " | ")}";
        }
        else if (transform.TryGetComponent(out Image image))
        {
            // The printed alpha combines the color alpha with the canvas renderer alpha. For
            // example, 0.5 × 0.4 prints "alpha 0.20".
            line = $"image {path}: fill {image.fillAmount:F2} alpha {image.color.a * image.canvasRenderer.GetAlpha():F2}{(image.enabled ? "" : " disabled")}";
        }
        else if (!(transform is RectTransform) && (transform.TryGetComponent(out Renderer _) || transform.TryGetComponent(out Collider _)
            || transform.TryGetComponent(out ParticleSystem _) || transform.TryGetComponent(out UnityEngine.Rendering.Universal.DecalProjector _)))
        {
            line = $"object {path} at {transform.position}";
        }
        // The filter is matched case-insensitively against the whole line, path included. That
        // means "show Grid" also lists every object nested under a grid.
        if (line != null && line.Contains(filter, StringComparison.OrdinalIgnoreCase))
        {
            Console.WriteLine(line);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            Show(child, path + "/" + child.name, filter);
        }
    }

    public static void Main(string[] args)
    {
        // The optional first argument is the random seed, and it defaults to 1. A non-numeric seed
        // throws, because int.Parse is not guarded.
        var host = new Host(args.Length > 0 ? int.Parse(args[0]) : 1);
        Console.WriteLine("Commands: wait S, mouse X Y, mouse NAME, down, up, key K, click NAME, show [TEXT]");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Echoes each command with "> " so the output reads as a transcript.
            Console.WriteLine("> " + line);
            try
            {
                host.Execute(line.Trim());
            }
            catch (Exception exception) when (exception is ArgumentException || exception is FormatException)
            {
                Console.WriteLine(exception.Message);
            }
        }
    }
}
