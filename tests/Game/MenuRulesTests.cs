/*
 * Drives the main menu's services one at a time. Every test first calls Engine.Reset, and most
 * also clear PlayerPrefs, directly or through Open or OpenTeamPage, so no saved slot carries over
 * from another test. Open builds a one-object scene around a single component, while OpenTeamPage
 * goes through the whole MainMenu via MenuScene. Restart destroys the data and audio manager
 * objects between two steps, which is how the tests look for values that must outlive a restart.
 * Most tests end by asserting that Engine.Exceptions is empty, so an exception raised in any frame
 * fails them.
 */
using System;
using System.Linq;
using Galretix.Framework.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's services: the options saved in the config, saves upgraded from older versions,
/// the daily reward and the coins, the rate-us prompt, message boxes, the slot
/// machine's reels; and through the menu, a match set up and a locked item tried out.
/// </summary>
public class MenuRulesTests
{
    /// <summary>
    /// Looked up on every use, so after Restart it reads from whatever GameDataManager.Instance
    /// then returns, not from the destroyed object.
    /// </summary>
    private static GameProgress Progress
    {
        get { return GameDataManager.Instance.GameProgress; }
    }

    /// <summary>
    /// A new scene holding the object with the component; the scene load makes what it refers to.
    /// </summary>
    private static T Open<T>() where T : MonoBehaviour
    {
        // Reset and DeleteAll come first so the component starts from an empty engine and no saved
        // prefs. Registering the scene under the type's name lets LoadLevel build it, and the
        // single Step lets the load finish before the component is looked up.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Engine.RegisterScene(typeof(T).Name, () => new GameObject(typeof(T).Name).AddComponent<T>());
        Application.LoadLevel(typeof(T).Name);
        Engine.Step();
        return MenuScene.Find<T>();
    }

    /// <summary>
    /// The game restarted: the saved slots are loaded anew, and the sound starts over, its log on (a match turns it
    /// off).
    /// </summary>
    private static void Restart()
    {
        UnityEngine.Object.DestroyImmediate(GameDataManager.Instance.gameObject);
        UnityEngine.Object.DestroyImmediate(AudioManager.Instance.gameObject);
        // Turned back on for the sound that starts over, because the options test looks for its
        // Play lines in the console log.
        AudioManager.IsDebugEnabled = true;
    }

    /// <summary>
    /// The start of the daily reward window the time falls in (7:00 and 19:00).
    /// </summary>
    private static DateTime WindowStart(DateTime time)
    {
        // At 03:00 the hour is under 19, so start is 07:00 that day, which still lies ahead, and
        // the next step moves back to 19:00 the day before. At 10:00 it stays 07:00, and at 20:00
        // it is 19:00.
        DateTime start = time.Date.AddHours(time.Hour >= 19 ? 19 : 7);
        return start > time ? start.AddHours(-12) : start;
    }

    private static void SetLastReward(DateTime time)
    {
        // The format keeps seconds and a 24-hour clock, so a time one second after a window start
        // still reads as after it.
        Progress.LastDailyRewardTime = time.ToString("yyyy-MM-dd HH:mm:ss");
    }

    private static bool HasReward(DailyRewardManager daily, out int quantity)
    {
        string id;
        // The first argument is true only while no reward time is saved, which is the new-player
        // case; the reward id is dropped.
        return daily.HasDailyReward(string.IsNullOrEmpty(Progress.LastDailyRewardTime), out id, out quantity);
    }

    /// <summary>
    /// The MainMenu scene as the example builds it, on the team page for player 1 with the coins.
    /// </summary>
    private static MainMenuScript OpenTeamPage(int coins)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // Set after Reset and DeleteAll so the amount is not wiped. It is also set before
        // MenuScene.OpenTeamPage, which stamps today's reward time so no daily reward dialog opens
        // over the team page.
        Progress.Coins = coins;
        return MenuScene.OpenTeamPage();
    }

    [Fact]
    public void OptionsToggles_AreSavedInTheConfig_AndHoldFromTheNextStart()
    {
        Open<MainMenuOptions>();
        // Both toggles start on in a fresh config. Only music is switched off, so SFX serves as
        // the unchanged control.
        TogglePanel music = GameObject.Find("musicControl").GetComponent<TogglePanel>();
        Assert.True(music.State && GameObject.Find("sfxControl").GetComponent<TogglePanel>().State);

        music.Toggle();
        // Restart and a fresh scene registry make the MainMenu load read the options back from the
        // saved config.
        Restart();
        Scenes.Register();
        string log = MenuScene.Logged(() =>
        {
            Application.LoadLevel("MainMenu");
            Engine.Run(2f);
            MenuScene.Find<MainMenuScript>().OnTouchToPlay();
        });

        Assert.False(GameDataManager.Instance.GameConfig.BGMOn);
        Assert.True(GameDataManager.Instance.GameConfig.SFXOn);
        // The background track still plays, only muted, so turning music off silences it rather
        // than skipping it.
        Assert.Contains("Play MainMenu on BGM/InGame (loop) (muted)", log);
        // The newline right after the name makes this match only a TOUCH_PLAY line with no muted
        // suffix.
        Assert.Contains("Play TOUCH_PLAY on SFX/UISFX" + Environment.NewLine, log);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SaveWithoutVersionKeys_IsUpgradedThroughEveryVersion_AndKeepsItsData()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // NotificationsID starts null to show that the config upgrade fills it, while BGMOn false
        // must come through the upgrade untouched.
        GameConfig config = new GameConfig { BGMOn = false, NotificationsID = null };
        GameProgress old = new GameProgress { Coins = 1234, CustomizeTeamCountry = "F7" };
        // T1 at full progress, T2 with a partial value and S1 at 1 are the raw item progress from
        // which the piece and item counts below are worked out.
        old.ItemProgress[0]["T1"] = ItemData.MaxItemProgress;
        old.ItemProgress[0]["T2"] = 0x205;
        old.ItemProgress[2]["S1"] = 1;
        // No version keys are written, so both slots count as the oldest version and every upgrade
        // has to run.
        PlayerPrefs.SetString("GameConfigSlot", Serializer.SerializeToString(config));
        PlayerPrefs.SetString("GameProgressSlot", Serializer.SerializeToString(old));

        // Touching Instance is what loads and upgrades the slots.
        GameDataManager data = GameDataManager.Instance;

        Assert.False(data.GameConfig.BGMOn);
        Assert.Equal(3, data.GameConfig.NotificationsID.Length);
        Assert.Equal(1234, data.GameProgress.Coins);
        // Version1 counts the pieces (bit 9 is not one), Version3 resets the custom team.
        Assert.Equal(new[] { 11, 0, 1 }, data.GameProgress.UnlockPiecesCount);
        // Only T1, at the maximum progress, counts as an unlocked team item.
        Assert.Equal(new[] { 1, 0, 0 }, data.GameProgress.UnlockItemsCount);
        Assert.Equal("F1", data.GameProgress.CustomizeTeamCountry);
        Assert.Equal(3, data.GameProgress.VersionCode);
        // The version keys are written back, so the next start sees current slots.
        Assert.Equal(1, PlayerPrefs.GetInt("GameConfigVersion"));
        Assert.Equal(3, PlayerPrefs.GetInt("GameProgressVersion"));

        // The counts read the same after a restart, so the upgraded progress was saved and not
        // just held in memory.
        Restart();
        Assert.Equal(new[] { 11, 0, 1 }, GameDataManager.Instance.GameProgress.UnlockPiecesCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SaveFromVersion2_RunsOnlyTheLaterUpgrade_AndANewerSaveIsRefused()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameProgress old = new GameProgress { CustomizeTeamCountry = "F7", LastPromotionTimestamp = "kept" };
        // This piece count is set by hand, so if it stays at 5, the earlier piece-count upgrade
        // did not run.
        old.UnlockPiecesCount[1] = 5;
        PlayerPrefs.SetString("GameProgressSlot", Serializer.SerializeToString(old));
        // Marks the slot as version 2, so only the step to version 3 applies.
        PlayerPrefs.SetInt("GameProgressVersion", 2);

        // The step to 3 resets the custom team country, while other fields such as the promotion
        // timestamp stay.
        Assert.Equal("F1", Progress.CustomizeTeamCountry);
        Assert.Equal("kept", Progress.LastPromotionTimestamp);
        Assert.Equal(5, Progress.UnlockPiecesCount[1]);

        // GameDataVersion is a separate key. An older value of 2 is accepted and raised to 3,
        // while 4, newer than the game, is refused and left as it is.
        PlayerPrefs.SetInt("GameDataVersion", 2);
        Assert.True(GameDataManager.CheckCompatibility());
        Assert.Equal(3, PlayerPrefs.GetInt("GameDataVersion"));
        PlayerPrefs.SetInt("GameDataVersion", 4);
        Assert.False(GameDataManager.CheckCompatibility());
        Assert.Equal(4, PlayerPrefs.GetInt("GameDataVersion"));
    }

    [Fact]
    public void OldSavesThatReadAsNothing_AreResetToDefaults()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // These strings deserialize but are not a config or a progress. The loader has to fall
        // back to defaults and still write the current version keys.
        PlayerPrefs.SetString("GameConfigSlot", Serializer.SerializeToString("not a config"));
        PlayerPrefs.SetString("GameProgressSlot", Serializer.SerializeToString("not a progress"));
        PlayerPrefs.SetInt("GameProgressVersion", 2);

        Assert.True(GameDataManager.Instance.GameConfig.BGMOn);
        Assert.Equal(0, Progress.Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("GameConfigVersion"));
        Assert.Equal(3, PlayerPrefs.GetInt("GameProgressVersion"));
    }

    [Fact]
    public void DailyReward_NewPlayerGets1000Saved_ThenOncePerWindow()
    {
        DailyRewardManager daily = Open<DailyRewardManager>();
        int quantity;

        // A new player gets 1000 coins once; after ProvisionReward grants them, the window is used
        // up.
        Assert.True(HasReward(daily, out quantity));
        Assert.Equal(1000, quantity);
        daily.ProvisionReward("coins", quantity);
        Assert.False(HasReward(daily, out quantity));
        // After a restart the coins are still 1000 and the reward stays taken, so both were saved.
        Restart();
        Assert.Equal(1000, Progress.Coins);
        Assert.False(HasReward(daily, out quantity));

        // The window start is used to probe both sides of the boundary. A reward one second after
        // it blocks a new one, while a reward one minute before it leaves a new reward of 300
        // rather than the new-player 1000.
        DateTime start = WindowStart(DateTime.Now);
        SetLastReward(start.AddSeconds(1));
        Assert.False(HasReward(daily, out quantity));
        SetLastReward(start.AddMinutes(-1));
        Assert.True(HasReward(daily, out quantity));
        Assert.Equal(300, quantity);
        // A reward a full day back is due whatever the current window.
        SetLastReward(DateTime.Now.AddDays(-1));
        Assert.True(HasReward(daily, out quantity));
        // A clock set back gives nothing.
        SetLastReward(DateTime.Now.AddHours(1));
        Assert.False(HasReward(daily, out quantity));
        // Even with the clock set back, the reported wait stays within one 12-hour window.
        Assert.InRange(daily.TimeLeftToNextReward, TimeSpan.Zero, TimeSpan.FromHours(12));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Coins_StopAtTheCap_AndAreNotDeductedBelowZero()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // Starts near the cap. Adding 5000 would reach 10,004,000, a deduction of ten million is
        // refused, and taking 999 leaves 9,999,000, which means the addition stopped at 9,999,999.
        Progress.Coins = 9999000;

        RewardSystem.Instance.AddCoins(5000);
        Assert.False(RewardSystem.Instance.DeductCoins(10000000));
        Assert.True(RewardSystem.Instance.DeductCoins(999));
        // RealCoinsCount after Restart shows that the capped and deducted amount was saved.
        Restart();

        Assert.Equal(9999000, RewardSystem.Instance.RealCoinsCount);
    }

    [Fact]
    public void MainMenuEvents_OfferTheDailyRewardFirst_ThenTheRating()
    {
        MainMenuConditionalEventManager events = Open<MainMenuConditionalEventManager>();
        // Far more wins than at any earlier prompt of the session: the rating is due.
        GameDataManager.Instance.GameData.GameWinCounts = 1000;

        // DoCheck opens the daily reward first, and while its dialog is up no message box appears,
        // so no rating question shows yet.
        events.DoCheck();
        Engine.Run(1f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MessageEvent>());
        // Tapping done grants the 1000 coins and lets the manager move on to the rating, whose
        // question starts with Enjoying.
        MenuScene.Find<DailyRewardDialog>().OnTapDoneButton();
        Engine.Run(1f);

        Assert.Equal(1000, Progress.Coins);
        Assert.StartsWith("Enjoying ", MenuScene.Find<MessageEvent>().MessageField.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RateUs_ComesBackAfterThreeWins_UntilRated()
    {
        RateUsManager rate = Open<RateUsManager>();
        GameData data = GameDataManager.Instance.GameData;
        bool dismissed = false;
        data.GameWinCounts = 10;

        // The dialog is shown at 10 wins. The rating is due again three wins later, at 13 and not
        // at 12.
        rate.ShowDialog(() => dismissed = true);
        data.GameWinCounts = 12;
        Assert.False(rate.ShouldShowRatingDialog);
        data.GameWinCounts = 13;
        Assert.True(rate.ShouldShowRatingDialog);

        // Answering yes and then tapping rating button 1 opens a store link with the market scheme
        // and calls the dismissal callback.
        MenuScene.Answer(true);
        MenuScene.Find<RateUsDialog>().OnTapRatingButton(1);
        Engine.Run(1f);

        Assert.True(dismissed);
        Assert.StartsWith("market://", Engine.LastUrl);
        // After a restart even 100 wins bring no prompt, so the rating was remembered; rate still
        // refers to the manager opened before the restart.
        Restart();
        data = GameDataManager.Instance.GameData;
        data.GameWinCounts = 100;
        Assert.False(rate.ShouldShowRatingDialog);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RateUs_FeedbackStopsThePrompt_LaterKeepsIt_AndNeverIsOfferedEveryThirdTime()
    {
        RateUsManager rate = Open<RateUsManager>();
        GameDataManager.Instance.GameData.GameWinCounts = 20;
        int nevers = 0;
        // Three rounds of yes followed by rating button 2; the never button appears on exactly one
        // of the three dialogs.
        for (int i = 0; i < 3; i++)
        {
            rate.ShowDialog(null);
            MenuScene.Answer(true);
            nevers += GameObject.Find("neverButton") != null ? 1 : 0;
            MenuScene.Find<RateUsDialog>().OnTapRatingButton(2);
            Engine.Run(1f);
        }
        Assert.Equal(1, nevers);

        // Answering no opens the feedback dialog. Later keeps the prompt, which is due again three
        // wins on, at 23, while Submit stops it so it is not due even at 30.
        rate.ShowDialog(null);
        MenuScene.Answer(false);
        MenuScene.Find<RateUsFeedbackDialog>().OnTapLaterButton();
        Engine.Run(1f);
        GameDataManager.Instance.GameData.GameWinCounts = 23;
        Assert.True(rate.ShouldShowRatingDialog);

        rate.ShowDialog(null);
        MenuScene.Answer(false);
        MenuScene.Find<RateUsFeedbackDialog>().OnTapSubmitButton();
        Engine.Run(1f);
        GameDataManager.Instance.GameData.GameWinCounts = 30;
        Assert.False(rate.ShouldShowRatingDialog);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RateUs_BackBeforeAnswering_ClosesTheQuestionAndCallsTheDismissal()
    {
        RateUsManager rate = Open<RateUsManager>();
        bool dismissed = false;

        rate.ShowDialog(() => dismissed = true);
        // Escape on the open question closes it and runs the dismissal, leaving no box behind.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(1f);

        Assert.True(dismissed);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MessageEvent>());
        Assert.Equal(2, GameDataManager.Instance.GameConfig.RatingPrompt);
    }

    [Fact]
    public void MessageBox_YesCallsBack_NoClosesItself_AndANewBoxReplacesTheOpenOne()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        string answer = null;

        MessageEvent first = MessageBox.ShowMessageYesNo(canvas, "Title", "Question?", e => answer = "yes", e => answer = "no");
        Assert.Equal("Question?", first.MessageField.text);
        // Yes runs its callback but leaves the box open. The comparison with null uses Unity's
        // overloaded equality, which reports a destroyed object as null.
        first.YesButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal("yes", answer);
        Assert.False(first == null);

        // No runs its callback and destroys the box, which shows one frame later.
        first.NoButton.onClick.Invoke();
        Engine.Step();
        Assert.Equal("no", answer);
        Assert.True(first == null);

        // Opening an OK box while another is open destroys the older one after a frame, so the
        // newest is the only box found.
        MessageEvent second = MessageBox.ShowMessageOk(canvas, "One", "1", e => answer = "ok");
        MessageEvent third = MessageBox.ShowMessageOk(canvas, "Two", "2", e => answer = "ok");
        Engine.Step();
        Assert.True(second == null);
        Assert.Same(third, MenuScene.Find<MessageEvent>());

        // This overload takes a prefab path first. Given the Yes/No prefab's path, the OK box
        // comes up titled ERROR instead of Bad.
        MessageEvent wrong = MessageBox.ShowMessageOk(canvas, "Prefabs/UI/MessageBox/MessageBoxYesNo", "Bad", "box", e => { });
        Assert.Equal("ERROR", wrong.TitleField.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MessageBoxWithItsOwnCallbacks_OpensBeforeAnyOkBoxHasOpened()
    {
        Engine.Reset();
        Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
        // OkPrefab is cleared, as it is before any OK box has opened; ShowMessageBox with its own
        // list of callbacks must still open.
        MessageBox.OkPrefab = null;
        string answer = null;

        MessageEvent box = MessageBox.ShowMessageBox(canvas, "Title", "Own", new System.Collections.Generic.List<Action<MessageEvent>> { e => answer = "ok" });
        // The OK callback runs at once, without a frame step.
        box.OkButton.onClick.Invoke();

        Assert.Equal("Own", box.MessageField.text);
        Assert.Equal("ok", answer);
    }

    [Fact]
    public void Reel_StopsOnTheCellMadeWithThreeMovesLeft_AndAnnouncesOnlyThen()
    {
        SlotMechineScrolling reel = Open<SlotMechineScrolling>();
        // Ten cells named P0 to P9, so a target of 20 wraps to index 0.
        reel.SetSlotIDList(Enumerable.Range(0, 10).Select(i => "P" + i).ToList());
        UiScrollEvent prize = null;
        int stops = 0;
        UiScrollEvent stopped = null;
        // Records the cell created while three moves were left as the prize, and keeps the earlier
        // value for every other cell.
        reel.OnCreate += (cell, id, r) => prize = r.uiScrolling.MoveSlot == 3 ? cell : prize;
        reel.OnCurrent += cell => { stops++; stopped = cell; };
        reel.Initialization();
        // Initialization may announce a current cell, so the count is reset here and only the
        // spin's stop is counted.
        stops = 0;

        // Spins to 20. After one second the reel is still swapping with no announcement, and by
        // three seconds it has stopped once, on the prize cell, at index 20 % 10 = 0.
        reel.uiScrolling.KeyTriggerInput(1, 20);
        Engine.Run(1f);
        Assert.Equal(0, stops);
        Assert.True(reel.uiScrolling.IsSwaping);
        Engine.Run(2f);

        Assert.Equal(1, stops);
        Assert.NotNull(prize);
        Assert.Same(prize, stopped);
        Assert.Equal(20 % 10, reel.uiScrolling.GetMainIndex);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ExhibitionMatch_TeamsStadiumEffectAndRounds_AreSetForTheGameScene()
    {
        // No coins are given. Every page keeps its first choice, which the asserts below show as
        // T1, S1 and E1.
        MainMenuScript menu = OpenTeamPage(0);
        // An empty GameScene is registered so the final load has a scene to go to.
        Engine.RegisterScene("GameScene", () => { });
        TeamSelection team = MenuScene.Find<TeamSelection>();
        // The first OnNext keeps the TEAM page and the second moves on to STADIUM.
        team.OnNext();
        Engine.Run(3f);
        Assert.Equal(MenuPage.TEAM, GameDataManager.Instance.GameData.CurrentMenuPage);
        team.OnNext();
        Engine.Run(3f);
        Assert.Equal(MenuPage.STADIUM, GameDataManager.Instance.GameData.CurrentMenuPage);
        MenuScene.Find<StadiumSelection>().OnNext();
        Engine.Run(3f);
        MenuScene.Find<EffectSelection>().OnNext();
        Engine.Run(3f);
        Assert.True(menu.GameRoundPage.activeSelf);
        GameRoundSelection round = MenuScene.Find<GameRoundSelection>();
        // Picks five rounds before confirming, and GameRoundMode reads it back as 5.
        round.OnRound(5);
        round.OnNext();
        Engine.Run(5f);

        GameData data = GameDataManager.Instance.GameData;
        Assert.Equal(5, data.GameRoundMode);
        Assert.Equal(GamePlayMode.INGAME, data.GamePlayMode);
        Assert.Equal("T1", data.Team1.TeamID);
        Assert.Equal("S1", data.Stadium.StadiumID);
        Assert.Equal("E1", data.EffectPackage1.ID);
        Assert.Equal("GameScene", Application.loadedLevelName);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TryOut_ALockedStadiumFor7000Coins_OrTheShopWithoutThem()
    {
        // 10000 coins pay for one 7000-coin try-out and leave 3000.
        OpenTeamPage(10000);
        TeamSelection team = MenuScene.Find<TeamSelection>();
        team.OnNext();
        Engine.Run(3f);
        team.OnNext();
        Engine.Run(3f);
        StadiumSelection stadium = MenuScene.Find<StadiumSelection>();
        // Scrolling one along picks the locked second stadium, S2, and OnNext then asks about a
        // try-out instead of moving on.
        stadium.uiScrolling.Scroll(1);
        Engine.Run(1f);

        stadium.OnNext();
        Engine.Run(1f);
        Assert.Equal(MenuPage.STADIUM, GameDataManager.Instance.GameData.CurrentMenuPage);
        Assert.Equal("Try Out", MenuScene.Find<MessageEvent>().TitleField.text);
        MenuScene.Answer(true);

        // Read straight from PlayerPrefs, so the spent coins and the try-out time must have been
        // written to the saved slot.
        GameProgress saved = Serializer.DeserializeFromString<GameProgress>(PlayerPrefs.GetString("GameProgressSlot"));
        Assert.Equal(3000, saved.Coins);
        Assert.True(saved.TryOutProgress["S2"].Ticks > 0);
        // With the try-out running, the same stadium now passes on to EFFECT.
        stadium.OnNext();
        Engine.Run(3f);
        Assert.Equal(MenuPage.EFFECT, GameDataManager.Instance.GameData.CurrentMenuPage);
        Assert.Equal("S2", stadium.getStadium.StadiumID);

        EffectSelection effect = MenuScene.Find<EffectSelection>();
        // The third effect also asks for a try-out. Answering yes meets Insufficient Coins, and
        // confirming that opens the coin shop without taking any coins.
        effect.uiScrolling.Scroll(2);
        Engine.Run(1f);
        effect.OnNext();
        Engine.Run(1f);
        MenuScene.Answer(true);
        Assert.Equal("Insufficient Coins", MenuScene.Find<MessageEvent>().TitleField.text);
        MenuScene.Answer(true);
        Assert.Equal(3000, Progress.Coins);
        Assert.True(GameObject.Find("CoinShop").activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
