/*
 * Each test starts through Open, which wipes the engine and saved prefs, registers the scenes and
 * lets an optional setup edit the live progress before StoryMode loads. Tests then drive the
 * scene's own handlers and dialogs, advancing time with Engine.Run so transitions and coroutines
 * finish before asserting. Saved level entries are bit-flag ints such as Cleared, and the reward
 * checks trace how those bits turn into coins and skill points. Most tests end by asserting that
 * no exception was logged during the run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Story mode (the StoryMode scene as the example builds it, driven through its own handlers): the map, the custom
/// team, skill points, the ball effect's trial, reset and New Game+, and a level played and won in GameScene.
/// </summary>
public class StoryModeTests
{
    /// <summary>
    /// A saved level entry rated 1 star, already rewarded (previous rating bit 0 and current rating bit 3).
    /// </summary>
    const int Cleared = 9;

    /// <summary>
    /// A saved level entry won with 1 star, then replayed and won with 3 (current rating bit 5), not rewarded since.
    /// </summary>
    const int ReplayedForThree = Cleared | 32;

    /// <summary>
    /// A new player's story mode, loaded after the setup edits the saved progress.
    /// </summary>
    static StoryModeManager Open(Action<GameProgress> setup = null)
    {
        // Reset and DeleteAll come first so no state or save from an earlier test leaks in; the
        // setup then edits a progress object that the scene has not read yet.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        // The setup runs before LoadLevel, so entries it adds (such as StoryProgress ratings) are
        // already there when the map builds; a null setup is skipped.
        setup?.Invoke(GameDataManager.Instance.GameProgress);
        Application.LoadLevel("StoryMode");
        Engine.Run(2f);
        return MenuScene.Find<StoryModeManager>();
    }

    /// <summary>
    /// Read through the getter each time, so it follows the GameDataManager instance that exists
    /// after Engine.Reset.
    /// </summary>
    static GameProgress Progress
    {
        get { return GameDataManager.Instance.GameProgress; }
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
        // Confirms the members; the 1.1 seconds below let the page move on to the flag choice
        // before it is scrolled.
        MenuScene.Answer(true);
        Engine.Run(1.1f);
        creation.uiScrolling.Scroll(1);
        Engine.Run(1f);
        creation.OnNext();
        MenuScene.Answer(true);
        // Three seconds cover both the team confirmation and the intro event that follows it.
        Engine.Run(3f);
    }

    /// <summary>
    /// As the tests use it, 0 means the node's lock overlay is hidden (open) and 1 means shown
    /// (locked).
    /// </summary>
    static float LockedAlpha(int level)
    {
        return MenuScene.Find<PlayerProgressView>().nodes[level].transform.Find("LockedOverlay").GetComponent<CanvasGroup>().alpha;
    }

    [Fact]
    public void ALevelWonInItsMatch_PaysTheWinThenItsStars_AndUnlocksTheNextLevel()
    {
        Open();
        CreateTeam();
        PlayerProgressModel model = MenuScene.Find<PlayerProgressModel>();
        Assert.Equal(LevelType.Story, model.GetLevelData(0).type);
        Assert.True(model.GetLevelData(9).isLast);
        // Creation alone unlocks event 1, so level 1 is open and level 2 is still locked.
        Assert.Equal(1, Progress.LastUnlockedEvent);
        Assert.Equal(0f, LockedAlpha(1));
        Assert.Equal(1f, LockedAlpha(2));
        // Snapshot so the later coin checks are relative to whatever the new player already holds.
        int coins = Progress.Coins;

        MenuScene.Find<PlayerProgressView>().nodes[1].OnSelected();
        Engine.Run(3f);
        LevelDetailDialog dialog = MenuScene.Find<LevelDetailDialog>();
        Assert.Equal("Philippines", dialog.GetComponentInChildren<Text>().text);
        dialog.OnTapPlayButton();
        Engine.Run(5f);
        GameData data = GameDataManager.Instance.GameData;
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.Equal(GamePlayMode.STORYMODE, data.GamePlayMode);
        Assert.Equal(1, data.StoryModeID);
        // The custom team plays T1 in stadium S1, with E8 as the opponent's ball effect.
        Assert.Equal(new[] { "CUS", "T1", "S1", "E8" }, new[] { data.Team1.TeamID, data.Team2.TeamID, data.Stadium.StadiumID, data.EffectPackage2.ID });

        // Both matches won, one of them perfect: two stars, and the story win's 1000 coins.
        MenuScene.EndGame(PlayerSlot.PLAYER_1, 12, 2, 1);
        // The story win pays 1000 at match end, before any star reward is claimed.
        Assert.Equal(coins + 1000, Progress.Coins);
        // Leaving through NoThanks and Menu returns to StoryMode, where the reward dialog waits
        // for the claim.
        GameObject.Find("NoThanksButton").GetComponent<Button>().onClick.Invoke();
        Engine.Run(1f);
        GameObject.Find("MenuButton").GetComponent<Button>().onClick.Invoke();
        Engine.Run(5f);
        Assert.Equal("StoryMode", Application.loadedLevelName);
        MenuScene.Find<LevelRewardDialog>().OnTapClaimButton();
        Engine.Run(3f);

        // 1000 for the win plus 100 and 200 for the two stars; the replay test's 200 and 400 for
        // stars two and three follow the same doubling.
        Assert.Equal(coins + 1000 + 100 + 200, Progress.Coins);
        Assert.Equal(5, Progress.SkillPoints);
        Assert.Equal(2, Progress.LastUnlockedEvent);
        // Level 2 opens while level 4 stays locked, so the claim unlocks only the next level.
        Assert.Equal(0f, LockedAlpha(2));
        Assert.Equal(1f, LockedAlpha(4));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMap_FindsTheFirstLevelOfAType_ReportsEachDotAPathReveals_AndRunsACallbackQueuedTwice()
    {
        Open();
        CreateTeam();
        PlayerProgressModel model = MenuScene.Find<PlayerProgressModel>();
        // Level 0 is the story intro and level 1 the first game level.
        Assert.Equal(0, model.FirstLevel(LevelType.Story));
        Assert.Equal(1, model.FirstLevel(LevelType.Game));

        PlayerProgressView view = MenuScene.Find<PlayerProgressView>();
        PlayerProgressPath path = view.paths[5];
        int dots = 0;
        bool done = false;
        // Reveal takes a completion callback and a per-dot callback; equal counts mean one call
        // for each path component.
        path.Reveal(() => done = true, position => dots++);
        Engine.Run(2f);
        Assert.True(done);
        Assert.Equal(path.Components.Count, dots);

        int calls = 0;
        Action call = () => calls++;
        // The same delegate queued twice still runs twice, so the queue does not merge repeats.
        view.QueuedInvocation(call);
        view.QueuedInvocation(call);
        Engine.Run(1f);
        Assert.Equal(2, calls);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Back_OnTheCreationPage_LeavesForTheMainMenuOnce()
    {
        Open();
        Assert.True(MenuScene.Find<CharacterCreation>().gameObject.activeSelf);

        // Logged captures the log while the block runs, so a second level-load attempt would show
        // up in it.
        string log = MenuScene.Logged(() =>
        {
            Engine.PressKey(KeyCode.Escape);
            Engine.Run(5f);
        });

        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.DoesNotContain("Already loading another level", log);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The button that a touch on the level's node reaches: its portrait's, unless something lies over it.
    /// </summary>
    static Button Touch(int level)
    {
        // A locked node's overlay takes the hit, so no Button is found and the helper returns
        // null.
        GameObject hit = Engine.Hit(MenuScene.Find<PlayerProgressView>().nodes[level].gameObject);
        return hit == null ? null : hit.GetComponentInParent<Button>();
    }

    /// <summary>
    /// A swipe across the map from the pointer's place, by that many points to the right.
    /// </summary>
    static void Swipe(float x)
    {
        // The pointer moves from x/2 left of 640 to x/2 right of it; Swipe(-800f) drags from 1040
        // to 240, leftward across the map.
        Engine.MousePosition = new Vector3(640f - x / 2f, 360f);
        Engine.PointerDown(MenuScene.Find<PlayerProgressView>().gameObject);
        Engine.MousePosition = new Vector3(640f + x / 2f, 360f);
        // One frame passes with the pointer held at its end point before it is released.
        Engine.Step();
        Engine.PointerUp();
        Engine.Run(1f);
    }

    [Fact]
    public void ALockedLevelTakesNoTouch_AndASwipeOnTheMapMovesToTheNextRegionAndBack()
    {
        // The intro event passed: level 1 open, level 2 locked, both in region 0.
        Open(p => p.StoryProgress.Add(Cleared));
        Engine.Run(2f);
        // Level 2 is locked after the intro, so a touch on it reaches no button.
        Assert.Null(Touch(2));

        Swipe(-800f);
        Assert.Equal(1, Progress.CurrentStayRegion);
        // From region 1, level 1's node takes no touch until the swipe back.
        Assert.Null(Touch(1));
        Swipe(800f);
        Touch(1).onClick.Invoke();
        Engine.Run(3f);

        Assert.Equal(0, Progress.CurrentStayRegion);
        Assert.Equal("Philippines", MenuScene.Find<LevelDetailDialog>().GetComponentInChildren<Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CharacterCreation_SavesTheChosenMembersAndCountry()
    {
        Open();
        Assert.True(MenuScene.Find<CharacterCreation>().gameObject.activeSelf);

        CreateTeam();

        // The preset chosen in CreateTeam yields these members, and the second flag is F2.
        Assert.Equal(new[] { "CUS2", "CUS2", "CUS3" }, Progress.CustomizeTeamMembers);
        Assert.Equal("F2", Progress.CustomizeTeamCountry);
        Assert.False(MenuScene.Find<PlayerProgressController>().IsCustomizationNeeded);
        Assert.False(Progress.ClearStoryMode);
        Assert.Equal("Indonesia", MenuScene.Find<TeamCustomizeManager>().Team.TeamName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CharacterCreation_OpenedAgain_SavesTheMembersItShowsThen()
    {
        Open();
        // This preset change before reopening must not carry over: the result matches a fresh
        // creation.
        MenuScene.Find<CharacterCreation>().OnChangePreset(0);
        MenuScene.Find<StoryMenu>().OpenCreateCharacter(true, result => { });
        Engine.Run(2f);

        CreateTeam();

        Assert.Equal(new[] { "CUS2", "CUS2", "CUS3" }, Progress.CustomizeTeamMembers);
    }

    [Fact]
    public void Skills_SpendNoMoreThanThePointsAvailable_OnAllThreeMembers()
    {
        Open(p => p.SkillPoints = 3);
        CreateTeam();
        MenuScene.Find<StoryModeManager>().OnTapSkillsButton();
        StatsCusomization stats = MenuScene.Find<StatsCusomization>();

        // With 3 points the five adds stop at 53 agility, the minus brings it to 52 and refunds 1,
        // and the strength add spends it for 51, leaving 0.
        for (int i = 0; i < 5; i++)
        {
            stats.OnAddState(StatType.AGILITY);
        }
        stats.OnMinusState(StatType.AGILITY);
        stats.OnAddState(StatType.STRENGTH);
        Assert.Equal("0", stats.PointsTextBox.text);
        Assert.Equal("52", stats.StatsTextBox[StatType.AGILITY].text);
        stats.OnNext();
        MenuScene.Answer(true);
        Engine.Run(1.5f);

        Assert.Equal(0, Progress.SkillPoints);
        for (int member = 0; member < 3; member++)
        {
            // Stat 0 is strength and 1 agility; every member gets the same values, so points are
            // spent for the whole team.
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
        MenuScene.Answer(true);
        Engine.Run(0.5f);
        page.OnNext();
        Engine.Run(2f);

        // 6000 less 5000 for the trial leaves 1000.
        Assert.Equal(1000, Progress.Coins);
        Assert.Equal("E3", Progress.CustomizeBallEffect);
        Assert.False(page.gameObject.activeSelf);
        // A 30-minute trial shows just under 30 minutes once it starts.
        Assert.StartsWith("29:", GameObject.Find("Time").GetComponent<Text>().text);

        // Moving the stored trial time back 30 minutes expires it; with no Engine.Run between, the
        // fallback to E1 is seen on the next read.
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
        // Gives the reset progress to clear, so the all-zero check below tests something.
        Progress.StoryProgress[1] = Cleared;

        story.OnTapResetButton();
        MenuScene.Answer(true);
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
        // ClearStoryMode set in the setup is what shows the New Game+ option.
        Assert.True(GameObject.Find("NewGamePlus").activeSelf);

        story.OnTapResetButton();
        MenuScene.Answer(true);
        Engine.Run(5f);

        // Each member's 60, 55 and 50 spent 10 and 5 over the base 50, so 15 points, plus the 2
        // unspent gives 17; the shared stats are refunded once, not per member.
        Assert.Equal(17, Progress.SkillPoints);
        Assert.Equal(new[] { 50, 50, 50 }, new[] { 0, 1, 2 }.Select(stat => Progress.CustomizeTeamStats[0, stat]));
        Assert.Equal(new[] { "CUS1", "CUS4", "CUS8" }, Progress.CustomizeTeamMembers);
        Assert.True(MenuScene.Find<CharacterCreation>().gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Replay_PaysOnlyTheNewStars_AndNoSkillPointsAgain()
    {
        // Level 1's entry shows 1 star rewarded and a replay to 3, so only stars two and three
        // pay, 200 and 400, and the first-clear skill points are not paid again.
        Open(p => p.StoryProgress.AddRange(new[] { Cleared, ReplayedForThree }));
        MenuScene.Find<LevelRewardDialog>().OnTapClaimButton();
        Engine.Run(3f);

        Assert.Equal(200 + 400, Progress.Coins);
        Assert.Equal(0, Progress.SkillPoints);
        // After the claim the 3-star rating becomes the previous rating, so the same stars cannot
        // pay twice.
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
        // With 100 coins the unlock is refused; answering false dismisses the message and level
        // 3's rating stays 0.
        Assert.Equal("Insufficient Coins", MenuScene.Answer(false));
        Assert.Equal(0, MenuScene.Find<PlayerProgressModel>().GetCurrentLevelRating(3));
        // 100 plus 400 gives 500, and the unlock leaves 200, so it costs 300.
        RewardSystem.Instance.AddCoins(400);
        details.OnTapUnlockButton();
        Engine.Run(3f);

        Assert.Equal(200, Progress.Coins);
        Assert.Equal(1, MenuScene.Find<PlayerProgressModel>().GetCurrentLevelRating(3));
        // Unlocking the event moves on to the next level's details.
        Assert.Equal("Malaysia", MenuScene.Find<LevelDetailDialog>().GetComponentInChildren<Text>().text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LastLevel_CompletesTheStory_AndTheResetBecomesNewGamePlus()
    {
        // Levels 0-8 cleared, the last one won with 1 star and not rewarded yet.
        Open(p => { p.StoryProgress.AddRange(Enumerable.Repeat(Cleared, 9)); p.StoryProgress.Add(Cleared & ~1); });

        // The last entry is 9 & ~1 = 8: the previous-rating bit is cleared while the 1-star
        // current bit stays, so this claim is its first reward.
        MenuScene.Find<LevelRewardDialog>().OnTapClaimButton();
        Engine.Run(2f);

        Assert.True(Progress.ClearStoryMode);
        Assert.Equal(1, Progress.ClearStoryModeCount);
        Assert.Equal("Story Mode Completed", MenuScene.Find<MessageEvent>().TitleField.text);
        Assert.True(GameObject.Find("NewGamePlus").activeSelf);
        // Once the story is cleared, the plain reset gives way to New Game+.
        Assert.False(MenuScene.Find<MapResetButton>().transform.Find("Reset").gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
