using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Story mode (the StoryMode scene as the example builds it, driven through its own handlers): the map, the custom
/// team, skill points, the ball effect's trial, reset and New Game+, and a level's Play.
/// </summary>
public class StoryModeTests
{
    /// <summary>
    /// A saved level entry rated 1 star, already rewarded (previous rating bit 0 and current rating bit 3).
    /// </summary>
    const int Cleared = 9;

    /// <summary>
    /// A new player's story mode, loaded after the setup edits the saved progress.
    /// </summary>
    static StoryModeManager Open(Action<GameProgress> setup = null)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        setup?.Invoke(GameDataManager.Instance.GameProgress);
        return Reload();
    }

    static StoryModeManager Reload()
    {
        Application.LoadLevel("StoryMode");
        Engine.Run(2f);
        return MenuScene.Find<StoryModeManager>();
    }

    static GameProgress Progress
    {
        get { return GameDataManager.Instance.GameProgress; }
    }

    static void Answer(bool yes)
    {
        MessageEvent box = MenuScene.Find<MessageEvent>();
        (yes ? box.YesButton : box.NoButton).onClick.Invoke();
    }

    /// <summary>
    /// On the creation page that opens for a new player: the tekong's next preset, the second flag, both confirmed;
    /// then the intro unlocks the first level.
    /// </summary>
    static void CreateTeam()
    {
        CharacterCreation creation = MenuScene.Find<CharacterCreation>();
        creation.OnChangePreset(0);
        creation.OnNext();
        Answer(true);
        Engine.Run(1.1f);
        creation.uiScrolling.Scroll(1);
        Engine.Run(1f);
        creation.OnNext();
        Answer(true);
        Engine.Run(3f);
    }

    /// <summary>
    /// What GameCore writes at the end of a story match: the rating's bit ORed into the level's entry.
    /// </summary>
    static void Win(int level, int rating)
    {
        Progress.StoryProgress[level] = PlayerProgressModel.RatingToRaw(
            PlayerProgressModel.RatingToBitArray(Progress.StoryProgress[level]).Or(PlayerProgressModel.RatingToBitArray(true, rating)));
    }

    static float LockedAlpha(int level)
    {
        return MenuScene.Find<PlayerProgressView>().nodes[level].transform.Find("LockedOverlay").GetComponent<CanvasGroup>().alpha;
    }

    [Fact]
    public void Map_IsParsed_AndAWinPaysItsStarsAndUnlocksTheNextLevel()
    {
        Open();
        CreateTeam();
        PlayerProgressModel model = MenuScene.Find<PlayerProgressModel>();
        Assert.Equal(LevelType.Story, model.GetLevelData(0).type);
        Assert.Equal("T1", model.GetLevelData(1).teamData.TeamID);
        Assert.Equal("S1", model.GetLevelData(1).stadiumData.StadiumID);
        Assert.True(model.GetLevelData(9).isLast);
        Assert.Equal(1, Progress.LastUnlockedEvent);
        Assert.Equal(0f, LockedAlpha(1));
        Assert.Equal(1f, LockedAlpha(2));
        int coins = RewardSystem.Instance.RealCoinsCount;

        Win(1, 2);
        Reload();
        MenuScene.Find<LevelRewardDialog>().OnTapClaimButton();
        Engine.Run(3f);

        Assert.Equal(coins + 100 + 200, RewardSystem.Instance.RealCoinsCount);
        Assert.Equal(5, Progress.SkillPoints);
        Assert.Equal(2, Progress.LastUnlockedEvent);
        Assert.Equal(0f, LockedAlpha(2));
        Assert.Equal(1f, LockedAlpha(4));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CharacterCreation_SavesTheChosenMembersAndCountry()
    {
        Open();
        Assert.True(MenuScene.Find<CharacterCreation>().gameObject.activeSelf);

        CreateTeam();

        Assert.Equal(new[] { "CUS2", "CUS2", "CUS3" }, Progress.CustomizeTeamMembers);
        Assert.Equal("F2", Progress.CustomizeTeamCountry);
        Assert.False(MenuScene.Find<PlayerProgressController>().IsCustomizationNeeded);
        Assert.False(Progress.ClearStoryMode);
        Assert.Equal("Indonesia", MenuScene.Find<TeamCustomizeManager>().Team.TeamName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Skills_SpendNoMoreThanThePointsAvailable_OnAllThreeMembers()
    {
        Open(p => p.SkillPoints = 3);
        CreateTeam();
        MenuScene.Find<StoryModeManager>().OnTapSkillsButton();
        StatsCusomization stats = MenuScene.Find<StatsCusomization>();

        for (int i = 0; i < 5; i++)
        {
            stats.OnAddState(StatType.AGILITY);
        }
        stats.OnMinusState(StatType.AGILITY);
        stats.OnAddState(StatType.STRENGTH);
        Assert.Equal("0", stats.PointsTextBox.text);
        Assert.Equal("52", stats.StatsTextBox[StatType.AGILITY].text);
        stats.OnNext();
        Answer(true);
        Engine.Run(1.5f);

        Assert.Equal(0, Progress.SkillPoints);
        for (int member = 0; member < 3; member++)
        {
            Assert.Equal(new[] { 51, 52, 50 }, new[] { 0, 1, 2 }.Select(stat => Progress.CustomizeTeamStats[member, stat]));
        }
        Assert.False(stats.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BallEffect_ATrialIsEquippedWithItsTimer_AndFallsBackToTheDefaultWhenItEnds()
    {
        StoryModeManager story = Open(p => p.Coins = 6000);
        CreateTeam();
        story.OnTapBallEffectButton();
        Engine.Run(1.5f);
        EffectSelectionStoryMode page = MenuScene.Find<EffectSelectionStoryMode>();
        page.uiScrolling.Scroll(2);
        Engine.Run(1f);
        Assert.Equal("Frost", page.EffectName.text);

        page.OnNext();
        Answer(true);
        Engine.Run(0.5f);
        page.OnNext();
        Engine.Run(2f);

        Assert.Equal(1000, Progress.Coins);
        Assert.Equal("E3", Progress.CustomizeBallEffect);
        Assert.False(page.gameObject.activeSelf);
        Assert.StartsWith("29:", GameObject.Find("Time").GetComponent<Text>().text);

        Progress.TryOutProgress["E3"].Ticks -= TimeSpan.FromMinutes(30).Ticks;
        Assert.Equal("E1", MenuScene.Find<TeamCustomizeManager>().BallEffect.ID);
        Assert.Equal("E1", Progress.CustomizeBallEffect);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Reset_StartsANewGameWithANewTeam()
    {
        StoryModeManager story = Open();
        CreateTeam();
        Win(1, 3);

        story.OnTapResetButton();
        Answer(true);
        Engine.Run(5f);

        Assert.Equal("StoryMode", Application.loadedLevelName);
        Assert.All(Progress.CustomizeTeamMembers, Assert.Empty);
        Assert.All(Progress.StoryProgress, rating => Assert.Equal(0, rating));
        Assert.True(MenuScene.Find<CharacterCreation>().gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NewGamePlus_RefundsTheSpentSkillPoints_AndKeepsTheTeam()
    {
        StoryModeManager story = Open(p =>
        {
            p.ClearStoryMode = true;
            p.StoryProgress.Add(Cleared);
            p.CustomizeTeamMembers = new[] { "CUS1", "CUS4", "CUS8" };
            p.CustomizeTeamStats = new[,] { { 60, 55, 50 }, { 60, 55, 50 }, { 60, 55, 50 } };
            p.SkillPoints = 2;
        });
        Assert.True(GameObject.Find("NewGamePlus").activeSelf);

        story.OnTapResetButton();
        Answer(true);
        Engine.Run(5f);

        Assert.Equal(17, Progress.SkillPoints);
        Assert.Equal(new[] { 50, 50, 50 }, new[] { 0, 1, 2 }.Select(stat => Progress.CustomizeTeamStats[0, stat]));
        Assert.Equal(new[] { "CUS1", "CUS4", "CUS8" }, Progress.CustomizeTeamMembers);
        Assert.True(MenuScene.Find<CharacterCreation>().gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Play_SetsTheMatchAgainstTheLevelsTeam()
    {
        Open();
        CreateTeam();
        MenuScene.Find<PlayerProgressView>().nodes[1].OnSelected();
        Engine.Run(3f);
        LevelDetailDialog dialog = MenuScene.Find<LevelDetailDialog>();
        Assert.Equal("Philippines", dialog.GetComponentInChildren<Text>().text);

        dialog.OnTapPlayButton();

        GameData data = GameDataManager.Instance.GameData;
        Assert.Equal(1, data.StoryModeID);
        Assert.Equal("CUS", data.Team1.TeamID);
        Assert.Equal("T1", data.Team2.TeamID);
        Assert.Equal("S1", data.Stadium.StadiumID);
        Assert.Equal("E1", data.EffectPackage1.ID);
        Assert.Equal("E8", data.EffectPackage2.ID);
        Assert.Equal(3, data.GameRoundMode);
        Assert.Equal(GamePlayMode.STORYMODE, data.GamePlayMode);
        Assert.Empty(Engine.Exceptions);
        Engine.Run(0.5f);
        Assert.Equal("LoadingScene", Application.loadedLevelName);
    }

    [Fact]
    public void Replay_PaysOnlyTheNewStars_AndNoSkillPointsAgain()
    {
        Open(p => p.StoryProgress.AddRange(new[] { Cleared, Cleared }));
        Win(1, 3);
        int coins = Progress.Coins;

        Reload();
        MenuScene.Find<LevelRewardDialog>().OnTapClaimButton();
        Engine.Run(3f);

        Assert.Equal(coins + 200 + 400, Progress.Coins);
        Assert.Equal(0, Progress.SkillPoints);
        Assert.Equal(3, MenuScene.Find<PlayerProgressModel>().GetPreviousLevelRating(1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StoryEvent_OnTheWayCostsCoins_AndIsRefusedWithoutThem()
    {
        Open(p =>
        {
            p.StoryProgress.AddRange(new[] { Cleared, Cleared, Cleared });
            p.CurrentStayEvent = 2;
            p.Coins = 100;
        });
        Engine.Run(2f);
        MenuScene.Find<PlayerProgressView>().nodes[4].OnSelected();
        Engine.Run(2.5f);
        EventDetailDialog details = MenuScene.Find<EventDetailDialog>();

        details.OnTapUnlockButton();
        Assert.Equal("Insufficient Coins", MenuScene.Find<MessageEvent>().TitleField.text);
        Answer(false);
        Assert.Equal(0, MenuScene.Find<PlayerProgressModel>().GetCurrentLevelRating(3));
        RewardSystem.Instance.AddCoins(400);
        details.OnTapUnlockButton();
        Engine.Run(3f);

        Assert.Equal(200, Progress.Coins);
        Assert.Equal(1, MenuScene.Find<PlayerProgressModel>().GetCurrentLevelRating(3));
        Assert.Equal("Malaysia", MenuScene.Find<LevelDetailDialog>().GetComponentInChildren<Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LastLevel_CompletesTheStory_AndTheResetBecomesNewGamePlus()
    {
        Open(p => p.StoryProgress.AddRange(Enumerable.Repeat(Cleared, 9)));
        Win(9, 1);

        Reload();
        MenuScene.Find<LevelRewardDialog>().OnTapClaimButton();
        Engine.Run(2f);

        Assert.True(Progress.ClearStoryMode);
        Assert.Equal(1, Progress.ClearStoryModeCount);
        Assert.Equal("Story Mode Completed", MenuScene.Find<MessageEvent>().TitleField.text);
        Assert.True(GameObject.Find("NewGamePlus").activeSelf);
        Assert.False(MenuScene.Find<MapResetButton>().transform.Find("Reset").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
