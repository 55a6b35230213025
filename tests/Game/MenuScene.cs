using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reaches the scenes as the example builds them, for the tests that go through the menus.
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
}
