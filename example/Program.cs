using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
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
    /// tap Component.Method [args] or tap ButtonObject; key KeyCode; mouse x y; wait seconds.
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
                Console.WriteLine("! commands: tap <Component>.<Method> [args], tap <Button object>, key <KeyCode>, mouse <x> <y>, wait <seconds>; several split by ';'; repeat <n> <commands>");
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
    /// Calls a method on the live component of that type (or on that object's component that has the method), as a
    /// button's onClick does; a name without a dot clicks the Button on the active object of that name.
    /// </summary>
    static void Tap(string target, string[] args)
    {
        int dot = target.LastIndexOf('.');
        if (dot < 0)
        {
            Button button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(b => b.name == target);
            if (button == null)
            {
                throw new InvalidOperationException("no active button " + target);
            }
            button.onClick.Invoke();
            return;
        }
        string typeName = target.Substring(0, dot);
        string methodName = target.Substring(dot + 1);
        MonoBehaviour component = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
            .FirstOrDefault(c => (c.GetType().Name == typeName || c.name == typeName) && c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Any(m => m.Name == methodName));
        if (component == null)
        {
            throw new InvalidOperationException("no active " + typeName);
        }
        MethodInfo method = component.GetType()
            .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        object[] values = method.GetParameters()
            .Select((p, i) => Convert(args[i], p.ParameterType))
            .ToArray();
        method.Invoke(component, values);
    }

    static object Convert(string text, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
