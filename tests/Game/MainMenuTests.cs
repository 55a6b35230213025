/*
 * Loads the MainMenu scene from fresh prefs and drives it through its own handlers and Escape
 * presses. It checks the current menu page, which pages are shown, the quit request and a switch
 * through the loading scene. OpenMenu resets the engine, registers the scenes, loads MainMenu and
 * runs two seconds before returning the first MainMenuScript. Each test then runs the engine for a
 * set time after every action before asserting, so animated page changes have finished.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start (the MainMenu scene as the example builds it, driven through the menu's own handlers), back
/// navigation, and a scene switch through LoadingManager.
/// </summary>
public class MainMenuTests
{
    /// <summary>
    /// A new player's menu, loaded and settled on touch-to-play.
    /// </summary>
    private static MainMenuScript OpenMenu()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        Application.LoadLevel("MainMenu");
        Engine.Run(2f);
        return Object.FindObjectsOfType<MainMenuScript>()[0];
    }

    [Fact]
    public void Start_ShowsTheVersion_AndTouchToPlayOpensTheMainPage()
    {
        MainMenuScript menu = OpenMenu();
        Assert.Equal("v.1.4.0", GameObject.Find("Version").GetComponent<Text>().text);
        Assert.Equal(MenuPage.TOUCH_TO_PLAY, GameDataManager.Instance.GameData.CurrentMenuPage);
        Assert.True(menu.TouchToPlayText.gameObject.activeInHierarchy);
        Assert.False(menu.MainMenuPage.activeSelf);

        // Three seconds after touch-to-play the page is MAIN, and the prompt's parent object is
        // hidden.
        menu.OnTouchToPlay();
        Engine.Run(3f);

        Assert.Equal(MenuPage.MAIN, GameDataManager.Instance.GameData.CurrentMenuPage);
        Assert.True(menu.MainMenuPage.activeSelf);
        Assert.False(menu.TouchToPlayText.transform.parent.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Escape_LeavesTheTeamPageForTheMainPage_WhereItAsksToExit_AndYesQuits()
    {
        MainMenuScript menu = OpenMenu();
        menu.OnTouchToPlay();
        Engine.Run(3f);
        // The daily reward dialog shown on the main page is dismissed before Play is pressed, and
        // Play then reaches the TEAM page.
        Object.FindObjectsOfType<DailyRewardDialog>()[0].OnTapDoneButton();
        menu.OnPlay();
        Engine.Run(3f);
        Assert.Equal(MenuPage.TEAM, GameDataManager.Instance.GameData.CurrentMenuPage);
        Assert.True(menu.TeamPage.activeSelf);

        // The first Escape goes back from TEAM to MAIN and raises no prompt.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(3f);

        Assert.Equal(MenuPage.MAIN, GameDataManager.Instance.GameData.CurrentMenuPage);
        Assert.True(menu.MainMenuPage.activeSelf);
        Assert.False(menu.TeamPage.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<MessageEvent>());

        // A second Escape on MAIN opens one prompt, and a quit is requested only once it is
        // answered yes.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(1f);

        Assert.Single(Object.FindObjectsOfType<MessageEvent>());
        Assert.False(Engine.QuitRequested);
        Assert.Equal("Exit", MenuScene.Answer(true));
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LoadLevel_ShowsTheLoadingSceneThenLoadsTheTarget()
    {
        MainMenuScript menu = OpenMenu();

        // Even the scene already shown is reached through LoadingScene. After 0.1 s the old menu
        // is destroyed, which Unity's overloaded == reports as null.
        LoadingManager.Instance.LoadLevel("MainMenu");
        Engine.Run(0.1f);

        Assert.Equal("LoadingScene", Application.loadedLevelName);
        Assert.True(menu == null);
        Assert.NotNull(GameObject.Find("Loading"));

        // Five more seconds finish the switch: the Loading object is gone, there is one fresh
        // menu, and PreviousLevel reads MainMenu.
        Engine.Run(5f);

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Null(GameObject.Find("Loading"));
        Assert.Single(Object.FindObjectsOfType<MainMenuScript>());
        Assert.Equal("MainMenu", LoadingManager.Instance.PreviousLevel);
        Assert.Empty(Engine.Exceptions);
    }
}
