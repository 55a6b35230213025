using System;
using Galretix.Framework.Data;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 5, 6 and 7 through IAPManager and the billing stand-in: the special team from the team page, a coin
/// pack from the shop, and the restore; paid only where a test sets the stand-in so.
/// </summary>
public class PurchaseTests : IDisposable
{
    private static GameProgress Progress
    {
        get { return GameDataManager.Instance.GameProgress; }
    }

    private static GameProgress Saved()
    {
        return Serializer.DeserializeFromString<GameProgress>(PlayerPrefs.GetString("GameProgressSlot"));
    }

    public void Dispose()
    {
        GoogleIAB.TestPurchasesSucceed = false;
        GoogleIAB.Prices.Clear();
    }

    /// <summary>
    /// A new run of the app (the store keeps what it sold), with the billing stand-in answering paid or not.
    /// </summary>
    private static void Start(bool paid)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GoogleIAB.TestPurchasesSucceed = paid;
    }

    /// <summary>
    /// The MainMenu scene as the example builds it, on player 1's team page, scrolled to the special team
    /// (the last one).
    /// </summary>
    private static TeamSelection OpenSpecialTeam()
    {
        MenuScene.OpenTeamPage();
        TeamSelection team = MenuScene.Find<TeamSelection>();
        team.uiScrolling.Scroll(-1);
        Engine.Run(1f);
        return team;
    }

    [Fact]
    public void SpecialTeam_Paid_IsUnlockedAndSaved_AndBuyingItAgainOnANewDeviceRestoresIt()
    {
        Start(true);
        TeamSelection team = OpenSpecialTeam();
        Assert.Equal(0, Progress.ItemProgress[(int)ItemType.TeamItem]["ST1"]);

        team.OnNext();
        Engine.Run(3f);

        Assert.Equal(ItemData.MaxItemProgress, Saved().ItemProgress[(int)ItemType.TeamItem]["ST1"]);
        Assert.Equal("New Team!", MenuScene.Find<SpecialPurchaseMenu>().TouchToContinueText.text);

        // A new device: the store answers "already owned" (7), and the game offers the restore.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        team = OpenSpecialTeam();
        Assert.Equal(0, Progress.ItemProgress[(int)ItemType.TeamItem]["ST1"]);
        team.OnNext();
        Engine.Run(1f);
        Assert.Equal("Purchased Team", MenuScene.Answer(true));
        Assert.Equal(ItemData.MaxItemProgress, Saved().ItemProgress[(int)ItemType.TeamItem]["ST1"]);
        Assert.Equal("Successfully Restored", MenuScene.Answer(true));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpecialTeam_Paid_TheUnlockEffectClosesOnContinue_AndShowsWholeAgain()
    {
        Start(true);
        OpenSpecialTeam().OnNext();
        Engine.Run(3f);
        SpecialPurchaseMenu special = MenuScene.Find<SpecialPurchaseMenu>();
        special.TouchToContinue.GetComponent<Button>().onClick.Invoke();
        Engine.Run(1f);
        Assert.False(special.UnlockIAPEffect.activeSelf);

        special.UnlockIAPItemEffect(null, "New Team!", null);
        Engine.Run(1f);
        Assert.Equal(Vector3.one, special.UnlockIAPEffect.transform.localScale);
        Assert.Equal(Vector3.one, special.TeamFrame.localScale);
        Assert.True(special.TeamFrame.gameObject.activeSelf && special.Flash.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SpecialTeam_Unpaid_StaysLocked_AndNothingIsRestored()
    {
        Start(false);
        TeamSelection team = OpenSpecialTeam();

        team.OnNext();
        Engine.Run(3f);

        Assert.Equal(0, Progress.ItemProgress[(int)ItemType.TeamItem]["ST1"]);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<MessageEvent>());
        IAPManager.Instance.RestorePurchase(MenuScene.Find<Canvas>(), true);
        Engine.Run(1f);
        Assert.Equal("Purchased Team", MenuScene.Answer(true));
        Assert.Equal("Oops!", MenuScene.Answer(true));
        Assert.Equal(0, Progress.ItemProgress[(int)ItemType.TeamItem]["ST1"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CoinPack_FromTheShop_ShowsItsPrice_AndPaidAddsItsCoins()
    {
        Start(true);
        Progress.Coins = 500;
        GoogleIAB.Prices[IAPManager.Instance.CoinPacks[0]] = "$0.99";

        // The shop is the first to use the store: opening it readies the store for the first buy.
        CoinUISystem.Instance.ShowShop();
        Engine.Step();
        Assert.Equal("$0.99", GameObject.Find("CoinPack1").GetComponentInChildren<Text>().text);
        GameObject.Find("CoinPack1").GetComponent<Button>().onClick.Invoke();
        Engine.Run(1f);

        Assert.Equal(11500, Saved().Coins);
        Assert.Empty(Engine.Exceptions);
    }
}
