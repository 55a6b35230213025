using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: registers the scene builders, loads the first scene and runs the frames,
/// reading one typed command a line from standard input until it ends or the game quits.
/// </summary>
public static class Program
{
    /// <summary>
    /// Frames run after each command so that what it started shows.
    /// </summary>
    const float SettleSeconds = 0.5f;

    /// <summary>
    /// What each Text was last set to and in which frame: a text set again unchanged on the next frame (a timer
    /// refreshed every frame) is not printed again.
    /// </summary>
    static readonly Dictionary<Text, KeyValuePair<string, int>> shown = new Dictionary<Text, KeyValuePair<string, int>>();

    /// <summary>
    /// The scene last named on the console.
    /// </summary>
    static string scene;

    public static int Main(string[] args)
    {
        Text.TextChanged += Show;
        Scenes.Register();
        scene = args.Length > 0 ? args[0] : "MainMenu";
        Console.WriteLine("== " + scene);
        Application.LoadLevel(scene);
        Step(SettleSeconds);

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0 && !line.Trim().StartsWith("#"))
            {
                Console.WriteLine("> " + line.Trim());
                Run(line);
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs a line's commands, split by ';'; "repeat n" runs the rest of its line n times.
    /// </summary>
    static void Run(string line)
    {
        string[] words = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 3 && words[0] == "repeat" && int.TryParse(words[1], out int count))
        {
            for (int i = count; i > 0 && !Engine.QuitRequested; i--)
            {
                Run(words[2]);
            }
            return;
        }
        foreach (string command in line.Split(';').TakeWhile(c => !Engine.QuitRequested))
        {
            try
            {
                Run(command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// tap name [cell]; double name [cell]; press name; release; type name text; key KeyCode; mouse x y; wait seconds.
    /// </summary>
    static void Run(string[] words)
    {
        switch (words.Length > 0 ? words[0] : "")
        {
            case "":
                break;

            case "tap":
                (words.Length > 2 ? Cell(words[1], words[2]) : Find<Button>(words[1], b => b.enabled && b.interactable)).onClick.Invoke();
                Step(SettleSeconds);
                break;

            case "double" when words.Length > 2:
                Button cell = Cell(words[1], words[2]);
                cell.onClick.Invoke();
                cell.onClick.Invoke();
                Step(SettleSeconds);
                break;

            case "press":
                Engine.PointerDown(Find<Transform>(words[1], t => true).gameObject);
                Step(Engine.FrameTime);
                break;

            case "release":
                Engine.PointerUp();
                Step(SettleSeconds);
                break;

            case "type":
                Find<InputField>(words[1], f => f.interactable).text = string.Join(" ", words.Skip(2));
                Step(SettleSeconds);
                break;

            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
                Step(SettleSeconds);
                break;

            case "mouse":
                Engine.MousePosition = new Vector3(Mathf.Clamp(float.Parse(words[1], CultureInfo.InvariantCulture), 0f, Screen.width), Mathf.Clamp(float.Parse(words[2], CultureInfo.InvariantCulture), 0f, Screen.height));
                Step(Engine.FrameTime);
                break;

            case "wait":
                Step(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;

            default:
                Console.WriteLine("! commands: tap <button> | tap <carousel> <cell>, double <carousel> <cell>, press <object>, release, type <field> <text>, key <KeyCode>, mouse <x> <y>, wait <seconds>; several split by ';'; repeat <n> <commands>");
                break;
        }
    }

    /// <summary>
    /// Runs frames for that long (as Engine.Run), naming each scene that loads.
    /// </summary>
    static void Step(float seconds)
    {
        for (int i = (int)Math.Ceiling(seconds / Engine.FrameTime - 1e-4); i > 0; i--)
        {
            Engine.Step();
            if (Application.loadedLevelName != scene)
            {
                scene = Application.loadedLevelName;
                Console.WriteLine("== " + scene);
            }
        }
    }

    static void Show(Text text)
    {
        bool again = shown.TryGetValue(text, out KeyValuePair<string, int> last) && last.Key == text.text && Time.frameCount - last.Value <= 1;
        shown[text] = new KeyValuePair<string, int>(text.text, Time.frameCount);
        if (!again)
        {
            Console.WriteLine("[" + text.gameObject.name + "] " + text.text);
        }
    }

    /// <summary>
    /// The button of the carousel's cell that many slots right of the selection (left when negative), when a touch
    /// reaches it.
    /// </summary>
    static Button Cell(string name, string slot)
    {
        UiScrolling2 carousel = Find<UiScrolling2>(name, c => true);
        int index = carousel.GetMainSlot + int.Parse(slot);
        List<UiScrollEvent> cells = carousel.getUiComponentDataList;
        Button cell = index >= 0 && index < cells.Count ? Reached<Button>(cells[index].gameObject) : null;
        if (cell == null)
        {
            throw new InvalidOperationException("no active cell " + slot + " of " + name);
        }
        return cell;
    }

    /// <summary>
    /// The component of the type that a touch on the active object of that name reaches, the newest such object
    /// first, when it takes input.
    /// </summary>
    static T Find<T>(string name, Func<T, bool> takesInput) where T : Component
    {
        T found = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).Reverse()
            .Select(t => Reached<T>(t.gameObject)).FirstOrDefault(c => c != null && takesInput(c));
        if (found == null)
        {
            throw new InvalidOperationException("no active " + typeof(T).Name + " " + name);
        }
        return found;
    }

    /// <summary>
    /// The component of the type on what a touch at the object's place lands on, or on its nearest parent having
    /// one; null when the touch lands on something else lying over the object (an open box, a locked overlay).
    /// </summary>
    static T Reached<T>(GameObject target) where T : Component
    {
        GameObject hit = Engine.Hit(target);
        bool onTarget = false;
        for (Transform t = hit != null ? hit.transform : null; t != null && !onTarget; t = t.parent)
        {
            onTarget = t.gameObject == target;
        }
        return onTarget ? hit.GetComponentInParent<T>() : null;
    }
}
