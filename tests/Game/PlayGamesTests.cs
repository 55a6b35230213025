using System;
using System.Collections;
using System.IO;
using System.Reflection;
using GooglePlayGames;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Google Play Games through the game's classes: sign-in and sign-out, the leaderboard, achievements, and cloud
/// save. The build switches cloud save off with GameData's noCloudSave constant, which stops CloudSaveManager.Init
/// and its public calls; the cloud test does Init's work and runs its push and pull as the public calls would.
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
        Assert.Contains("[PlayGames] signed in silently", MenuScene.Logged(() => menu = Start()));
        Assert.True(GoogleLoginManager.Instance.IsAuthenticated);

        menu.OnSetting();
        Engine.Run(1f);
        MenuScene.Find<GPGSButton>().OnTapGPGSButton();
        Assert.Equal("Sign Out", MenuScene.Find<MessageEvent>().TitleField.text);
        MenuScene.Answer(true);

        Assert.False(GoogleLoginManager.Instance.IsAuthenticated);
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

        Assert.Equal(150, Progress.LeaderBoardAccumulativeScore);
        Assert.Contains("LEADERBOARD_ID_PLACEHOLDER = 150", MenuScene.Logged(menu.OnLeaderboard));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnAchievementReported_IsUnlockedAndShown()
    {
        MainMenuScript menu = Start();

        Progress.UnlockItemsCount[(int)ItemType.TeamItem] = 1;
        AchievementSystem.Instance.Refresh();

        Assert.Contains("ACHIEVEMENT_ID_FIRST_TEAM (unlocked)", MenuScene.Logged(menu.OnAchievement));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// A new player, with CloudSaveManager as its Init leaves it when cloud save is on and the saved games in an
    /// empty folder.
    /// </summary>
    private static CloudSaveManager CloudSave()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        LocalSavedGameClient.Folder = Path.Combine(Path.GetTempPath(), "PlayGamesTests");
        if (Directory.Exists(LocalSavedGameClient.Folder))
        {
            Directory.Delete(LocalSavedGameClient.Folder, true);
        }
        // GoogleLoginManager's Init starts the platform with saved games.
        _ = GoogleLoginManager.Instance;
        CloudSaveManager cloud = CloudSaveManager.Instance;
        JsonMapper.RegisterExporter(Exporter<ItemProgressData>("ItemProgressDataExporter"));
        JsonMapper.RegisterExporter(Exporter<TryOutProgressData>("TryOutProgressDataExporter"));
        typeof(CloudSaveManager).GetField("gameData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cloud,
            new CloudSaveManager.GameDataWrapper { VersionCode = 3, GameProgress = Progress, GameConfig = GameDataManager.Instance.GameConfig });
        return cloud;
    }

    private static ExporterFunc<T> Exporter<T>(string name)
    {
        return (ExporterFunc<T>)Delegate.CreateDelegate(typeof(ExporterFunc<T>),
            typeof(CloudSaveManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static));
    }

    /// <summary>
    /// Runs the pull or the push (a private coroutine of CloudSaveManager) as its public call does through the
    /// connecting dialog, with the callback given, for a second.
    /// </summary>
    private static void Run(CloudSaveManager cloud, string name, params object[] args)
    {
        object coroutine = typeof(CloudSaveManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cloud, args);
        cloud.GetComponent<ConnectingDialogManager>().Process((IEnumerator)coroutine);
        Engine.Run(1f);
    }

    [Fact]
    public void APushThenAPull_CarriesTheProgressThroughTheCloudsJson()
    {
        CloudSaveManager cloud = CloudSave();
        Progress.LastUnlockedEvent = 4;
        Progress.ItemProgress[0]["T2"] = 511;
        Progress.CustomizeTeamStats[1, 2] = 70;
        Progress.TryOutProgress["E2"] = new TryOutData { Ticks = 1000, Durations = 30 };
        bool pushed = false;
        Run(cloud, "PushToRemote", new Action<bool>(done => pushed = done));
        Assert.True(pushed);

        Progress.LastUnlockedEvent = 0;
        Progress.CustomizeTeamStats[1, 2] = 50;
        Progress.TryOutProgress = new TryOutProgressData();
        Tuple<bool, bool> pulled = null;
        Run(cloud, "PullFromRemote", true, new Action<bool, bool>((done, reboot) => pulled = Tuple.Create(done, reboot)));

        // The pull completed and asks for no reload.
        Assert.Equal(Tuple.Create(true, false), pulled);
        Assert.Equal(4, Progress.LastUnlockedEvent);
        Assert.Equal(511, Progress.ItemProgress[0]["T2"]);
        Assert.Equal(70, Progress.CustomizeTeamStats[1, 2]);
        Assert.Equal(30, Progress.TryOutProgress["E2"].Durations);
        Assert.Equal(Social.localUser.id, Progress.OwnerID);
        Assert.True(cloud.HadSuccessfullyCloudSynced);
        Assert.Empty(Engine.Exceptions);
    }
}
