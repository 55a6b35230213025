using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Galretix.Framework.Data;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Google Play Games through the game's classes: sign-in and sign-out, the leaderboard, achievements, and cloud
/// save. The build switches cloud save off with GameData's noCloudSave constant, which stops CloudSaveManager.Init
/// and its public calls; the cloud tests do Init's work and run its pull and push as the public calls would.
/// </summary>
public class PlayGamesTests
{
    /// <summary>
    /// What the last pull called back: whether it completed and whether it asks for a reload; null while it runs.
    /// </summary>
    private Tuple<bool, bool> pulled;

    private static GameProgress Progress
    {
        get { return GameDataManager.Instance.GameProgress; }
    }

    private static void Answer(bool yes)
    {
        MessageEvent box = MenuScene.Find<MessageEvent>();
        (yes ? box.YesButton : box.NoButton).onClick.Invoke();
        Engine.Run(1f);
    }

    /// <summary>
    /// What the game logs while the action runs.
    /// </summary>
    private static string Logged(Action action)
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
        Assert.Contains("[PlayGames] signed in silently", Logged(() => menu = Start()));
        Assert.True(GoogleLoginManager.Instance.IsAuthenticated);

        menu.OnSetting();
        Engine.Run(1f);
        MenuScene.Find<GPGSButton>().OnTapGPGSButton();
        Assert.Equal("Sign Out", MenuScene.Find<MessageEvent>().TitleField.text);
        Answer(true);

        Assert.False(GoogleLoginManager.Instance.IsAuthenticated);
        UnityEngine.Object.DestroyImmediate(GoogleLoginManager.Instance.gameObject);
        Assert.True(GoogleLoginManager.Instance.WasVoluntarySignOut);
        Assert.DoesNotContain("signed in", Logged(() => OpenMenu()));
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
        Assert.Contains("LEADERBOARD_ID_PLACEHOLDER = 150", Logged(menu.OnLeaderboard));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnAchievementReported_IsUnlockedAndShown()
    {
        MainMenuScript menu = Start();

        Progress.UnlockItemsCount[(int)ItemType.TeamItem] = 1;
        AchievementSystem.Instance.Refresh();

        Assert.Contains("ACHIEVEMENT_ID_FIRST_TEAM (unlocked)", Logged(menu.OnAchievement));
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
        typeof(CloudSaveManager).GetField("gameData", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cloud, Wrap(Progress));
        return cloud;
    }

    private static ExporterFunc<T> Exporter<T>(string name)
    {
        return (ExporterFunc<T>)Delegate.CreateDelegate(typeof(ExporterFunc<T>),
            typeof(CloudSaveManager).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static));
    }

    private static CloudSaveManager.GameDataWrapper Wrap(GameProgress progress, int versionCode = 3)
    {
        return new CloudSaveManager.GameDataWrapper { VersionCode = versionCode, GameProgress = progress, GameConfig = GameDataManager.Instance.GameConfig };
    }

    /// <summary>
    /// Puts a copy of the local progress, changed, in the cloud as a push writes it.
    /// </summary>
    private static void Upload(Action<GameProgress> change, int versionCode = 3)
    {
        GameProgress remote = Serializer.DeserializeFromString<GameProgress>(Serializer.SerializeToString(Progress));
        change(remote);
        ISavedGameClient client = PlayGamesPlatform.Instance.SavedGame;
        client.OpenWithAutomaticConflictResolution("rollspike_save", DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime,
            (status, save) => client.CommitUpdate(save, new SavedGameMetadataUpdate.Builder().Build(),
                Serializer.SerializeToByte(Wrap(remote, versionCode).ToJson()), (s, m) => { }));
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

    /// <summary>
    /// Pulls the cloud's save as PullFromRemote(true, false, callback) does; pulled gets the callback's values.
    /// </summary>
    private void Pull(CloudSaveManager cloud)
    {
        pulled = null;
        Run(cloud, "PullFromRemote", true, new Action<bool, bool>((done, reboot) => pulled = Tuple.Create(done, reboot)));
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
        Pull(cloud);

        Assert.Equal(Tuple.Create(true, false), pulled);
        Assert.Equal(4, Progress.LastUnlockedEvent);
        Assert.Equal(511, Progress.ItemProgress[0]["T2"]);
        Assert.Equal(70, Progress.CustomizeTeamStats[1, 2]);
        Assert.Equal(30, Progress.TryOutProgress["E2"].Durations);
        Assert.Equal(Social.localUser.id, Progress.OwnerID);
        Assert.True(cloud.HadSuccessfullyCloudSynced);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANewerCloudCopy_IsAskedFor_AndReplacesLocalOnlyOnceTheWarningIsAccepted()
    {
        CloudSaveManager cloud = CloudSave();
        Progress.Coins = 100;
        Progress.LastModifiedTimestamp = "2024-01-01 10:00:00";
        Upload(p => { p.Coins = 500; p.LastModifiedTimestamp = "2024-01-02 10:00:00"; });
        Pull(cloud);

        ConflictDialog dialog = MenuScene.Find<ConflictDialog>();
        Assert.Equal(new[] { "100", "500" }, new[] { "LocalCoins", "CloudCoins" }.Select(n => dialog.transform.Find("Board/" + n).GetComponent<UnityEngine.UI.Text>().text));
        dialog.OnTapSaveSelection(false);
        Engine.Run(1f);
        Assert.Equal("This action will overwrite your current game progress!\nProceed anyway?", MenuScene.Find<MessageEvent>().MessageField.text);
        Answer(false);
        Assert.Equal(100, Progress.Coins);

        MenuScene.Find<ConflictDialog>().OnTapSaveSelection(false);
        Engine.Run(1f);
        Answer(true);
        Assert.Equal(500, Progress.Coins);
        Assert.Equal(Tuple.Create(true, true), pulled);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANewerVersionInTheCloud_SignsOutAndSendsThePlayerToTheStore_LeavingLocalAlone()
    {
        CloudSaveManager cloud = CloudSave();
        Upload(p => p.Coins = 500, 4);
        Pull(cloud);

        Assert.Equal("New Updates", MenuScene.Find<MessageEvent>().TitleField.text);
        Assert.False(GoogleLoginManager.Instance.IsAuthenticated);
        Assert.False(GoogleLoginManager.Instance.WasVoluntarySignOut);
        Answer(true);
        Assert.Equal("market://details?id=com.example.rollspike", Engine.LastUrl);
        Assert.Equal(Tuple.Create(false, false), pulled);
        Assert.Equal(0, Progress.Coins);
        Assert.False(cloud.HadSuccessfullyCloudSynced);
    }

    [Fact]
    public void AnotherSavesCopy_IsTakenWithoutAsking_WhenLocalHasNoProgress()
    {
        CloudSaveManager cloud = CloudSave();
        Progress.LastModifiedTimestamp = Progress.CreatedTimestamp;
        Upload(p => { p.Coins = 500; p.CreatedTimestamp = "2020-01-01 10:00:00"; });
        Pull(cloud);

        Assert.Equal(Tuple.Create(true, true), pulled);
        Assert.Equal(500, Progress.Coins);
        Assert.Equal("2020-01-01 10:00:00", Progress.CreatedTimestamp);
    }

    [Fact]
    public void ANewerLocalCopy_IsKeptWithoutAsking_WhenOnlyItemsDiffer()
    {
        CloudSaveManager cloud = CloudSave();
        Progress.LastModifiedTimestamp = "2024-01-02 10:00:00";
        Upload(p => { p.ItemProgress[1]["S2"] = 3; p.LastModifiedTimestamp = "2024-01-01 10:00:00"; });
        Pull(cloud);

        Assert.Equal(Tuple.Create(true, false), pulled);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ConflictDialog>());
        Assert.Equal(0, Progress.ItemProgress[1]["S2"]);
    }

    [Fact]
    public void EqualTimes_AreAskedAbout_AndKeepingLocalNeedsTheWarningAccepted()
    {
        CloudSaveManager cloud = CloudSave();
        Progress.Coins = 100;
        Progress.LastModifiedTimestamp = "2024-01-01 10:00:00";
        Upload(p => p.Coins = 500);
        Pull(cloud);

        MenuScene.Find<ConflictDialog>().OnTapSaveSelection(true);
        Engine.Run(1f);
        Assert.Equal("Your previous save file will be replaced with your current progress!\nProceed anyway?", MenuScene.Find<MessageEvent>().MessageField.text);
        Answer(true);
        Assert.Equal(Tuple.Create(true, false), pulled);
        Assert.Equal(100, Progress.Coins);
    }

    [Fact]
    public void AMissingTime_IsAskedAbout_AndTheCloudCopyIsTakenWithoutAWarning()
    {
        CloudSaveManager cloud = CloudSave();
        Progress.Coins = 100;
        Upload(p => { p.Coins = 500; p.LastModifiedTimestamp = ""; });
        Pull(cloud);

        MenuScene.Find<ConflictDialog>().OnTapSaveSelection(false);
        Engine.Run(1f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MessageEvent>());
        Assert.Equal(Tuple.Create(true, true), pulled);
        Assert.Equal(500, Progress.Coins);
    }
}
