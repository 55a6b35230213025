/*
 * Runs the MainMenu with Play Games sign-in and checks what the game's classes report and log.
 * Start clears all state, opens the menu through OpenMenu and closes the daily reward dialog that
 * a new player gets. The tests then act through the menu and through the leaderboard and
 * achievement singletons, reading console output through MenuScene.Logged.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Google Play Games through the game's classes: sign-in and sign-out, the leaderboard and achievements (cloud
/// save is off by GameData's noCloudSave constant).
/// </summary>
public class PlayGamesTests
{
    private static GameProgress Progress
    {
        get { return GameDataManager.Instance.GameProgress; }
    }

    /// <summary>
    /// The menu after its start (sign-in included) and touch-to-play.
    /// </summary>
    private static MainMenuScript OpenMenu()
    {
        // Does no reset of its own, so the sign-out test can reopen the menu with the saved
        // sign-out still in place.
        Application.LoadLevel("MainMenu");
        Engine.Run(2f);
        MainMenuScript menu = MenuScene.Find<MainMenuScript>();
        menu.OnTouchToPlay();
        Engine.Run(3f);
        return menu;
    }

    /// <summary>
    /// A new player's menu, the daily reward taken.
    /// </summary>
    private static MainMenuScript Start()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        MainMenuScript menu = OpenMenu();
        MenuScene.Find<DailyRewardDialog>().OnTapDoneButton();
        Engine.Run(1f);
        return menu;
    }

    [Fact]
    public void TheMenuSignsInSilently_AndASignOutInTheSettingsIsRememberedAsVoluntary()
    {
        MainMenuScript menu = null;
        // The silent sign-in happens during Start, so its log line is captured around the whole
        // call.
        Assert.Contains("[PlayGames] signed in silently", MenuScene.Logged(() => menu = Start()));
        Assert.True(GoogleLoginManager.Instance.IsAuthenticated);

        menu.OnSetting();
        Engine.Run(1f);
        MenuScene.Find<GPGSButton>().OnTapGPGSButton();
        Assert.Equal("Sign Out", MenuScene.Find<MessageEvent>().TitleField.text);
        MenuScene.Answer(true);

        Assert.False(GoogleLoginManager.Instance.IsAuthenticated);
        // The login manager is destroyed so the voluntary sign-out has to hold for the instance
        // that follows, and a menu opened afterwards must not sign in.
        UnityEngine.Object.DestroyImmediate(GoogleLoginManager.Instance.gameObject);
        Assert.True(GoogleLoginManager.Instance.WasVoluntarySignOut);
        Assert.DoesNotContain("signed in", MenuScene.Logged(() => OpenMenu()));
        Assert.False(GoogleLoginManager.Instance.IsAuthenticated);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AScorePosted_AddsToTheSavedTotal_WhichTheBoardShows()
    {
        MainMenuScript menu = Start();

        LeaderboardSystem.Instance.PostAccumulativeScore(100);
        LeaderboardSystem.Instance.PostAccumulativeScore(50);

        // Each post adds to the saved total, so 100 + 50 = 150, the value the board then logs.
        Assert.Equal(150, Progress.LeaderBoardAccumulativeScore);
        Assert.Contains("LEADERBOARD_ID_PLACEHOLDER = 150", MenuScene.Logged(menu.OnLeaderboard));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnAchievementReported_IsUnlockedAndShown()
    {
        MainMenuScript menu = Start();

        // One unlocked team item meets the first-team achievement once Refresh checks the counts.
        Progress.UnlockItemsCount[(int)ItemType.TeamItem] = 1;
        AchievementSystem.Instance.Refresh();

        Assert.Contains("ACHIEVEMENT_ID_FIRST_TEAM (unlocked)", MenuScene.Logged(menu.OnAchievement));
        Assert.Empty(Engine.Exceptions);
    }
}
