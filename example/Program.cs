using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: registers the scene builders, loads the first scene and runs the frames,
/// reading one typed command a line from standard input until it ends.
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
        while ((line = Console.ReadLine()) != null)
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
            for (int i = count; i > 0; i--)
            {
                Run(words[2]);
            }
            return;
        }
        foreach (string command in line.Split(';'))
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
                Tap(words[1], words.Skip(2).ToArray());
                Step(SettleSeconds);
                break;

            case "double":
                Tap(words[1], words.Skip(2).ToArray());
                Tap(words[1], words.Skip(2).ToArray());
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
                Engine.MousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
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
    /// A touch on the button of the active object of that name, when it takes input; with a cell, on the carousel
    /// cell that many slots right of the selection (left when negative).
    /// </summary>
    static void Tap(string name, string[] cell)
    {
        if (cell.Length == 0)
        {
            Find<Button>(name, b => b.enabled && b.interactable).onClick.Invoke();
            return;
        }
        UiScrolling2 carousel = Find<UiScrolling2>(name, c => true);
        carousel.getUiComponentDataList[carousel.GetMainSlot + int.Parse(cell[0])].GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// The component of the type on the active object of that name made last (the one on top), that takes input.
    /// </summary>
    static T Find<T>(string name, Func<T, bool> takesInput) where T : Component
    {
        T found = UnityEngine.Object.FindObjectsOfType<T>().LastOrDefault(c => c.name == name && takesInput(c));
        if (found == null)
        {
            throw new InvalidOperationException("no active " + typeof(T).Name + " " + name);
        }
        return found;
    }
}
