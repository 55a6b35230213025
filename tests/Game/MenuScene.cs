using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Reaches the scenes as the example builds them, for the tests that go through the menus: their objects, the
/// team page, the message boxes' answers, the end of a match and what the game logs.
/// </summary>
internal static class MenuScene
{
    /// <summary>
    /// The newest live object of that type.
    /// </summary>
    internal static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().Last();
    }

    /// <summary>
    /// The MainMenu scene on player 1's team page, the daily reward already taken today.
    /// </summary>
    internal static MainMenuScript OpenTeamPage()
    {
        GameDataManager.Instance.GameProgress.LastDailyRewardTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        Scenes.Register();
        Application.LoadLevel("MainMenu");
        Engine.Run(2f);
        MainMenuScript menu = Find<MainMenuScript>();
        menu.OnTouchToPlay();
        Engine.Run(3f);
        menu.OnPlay();
        Engine.Run(3f);
        return menu;
    }

    /// <summary>
    /// Answers the newest message box (OK where it has only that) and runs a second; returns the box's title.
    /// </summary>
    internal static string Answer(bool yes)
    {
        MessageEvent box = Find<MessageEvent>();
        string title = box.TitleField.text;
        (box.OkButton != null ? box.OkButton : yes ? box.YesButton : box.NoButton).onClick.Invoke();
        Engine.Run(1f);
        return title;
    }

    /// <summary>
    /// Ends the open GameScene's game as StandardRuntime does, with the winner's point margin, matches won and
    /// perfect matches, and runs until the result board and the reward show.
    /// </summary>
    internal static void EndGame(PlayerSlot winner, int margin, int won, int perfect)
    {
        typeof(GameCore).GetMethod("EndGame", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Find<GameCore>(), new object[] { winner, margin, won, perfect });
        Engine.Run(4f);
    }

    /// <summary>
    /// What the game logs while the action runs.
    /// </summary>
    internal static string Logged(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
