/*
 * Drives the inventory scene's slot machine and gallery through their own handlers and checks
 * coins and piece progress in the saved GameProgress. It then tests UnlockSystem directly on a
 * loaded item database. OpenScene clears the engine and prefs, seeds Unity's random generator, and
 * sets the page and coins before loading the scene. It stores the menu and steps one frame, so the
 * tests read results off that menu. Unlocker gives the piece-counting tests a fresh UnlockSystem,
 * and PullLever drags the stick and waits for the draw to finish. MenuScene.Answer replies to the
 * pending prompt, and the tests compare the string it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galretix.Framework.NorroNor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 20 and 21 in InventoryScene (the slot machine's lever, the gallery's pieces bought with
/// coins), and UnlockSystem's rules for pieces and draws.
/// </summary>
public class InventoryTests
{
    /// <summary>
    /// Set by OpenScene to the first InvAndSlotMenu found after the load.
    /// </summary>
    private InvAndSlotMenu menu;

    private static GameProgress Progress
    {
        // Looked up through GameDataManager on every use rather than cached.
        get { return GameDataManager.Instance.GameProgress; }
    }

    /// <summary>
    /// InventoryScene as the example builds it, opened on the page with the coins; its Start has run.
    /// </summary>
    private void OpenScene(MenuPage page, int coins)
    {
        // The engine and saved prefs are cleared first so progress starts fresh, and the fixed
        // seed makes the lever's draw repeat from run to run.
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(1);
        // Page and coins are set before the load, so the scene starts with them.
        GameDataManager.Instance.GameData.CurrentMenuPage = page;
        Progress.Coins = coins;
        Scenes.Register();
        Application.LoadLevel("InventoryScene");
        menu = UnityEngine.Object.FindObjectsOfType<InvAndSlotMenu>()[0];
        Engine.Step();
    }

    /// <summary>
    /// Drags the lever down past its threshold (the pointer stays, the lever's frame rises), then
    /// lets it go.
    /// </summary>
    private void PullLever()
    {
        SlotMechineStick stick = menu.slotMechine.stick;
        RectTransform frame = stick.GetComponent<RectTransform>();
        stick.OnPress();
        // The frame rises while the pointer does not move, which the stick reads as a pull past
        // its threshold; it stays raised for two frames before it is put back.
        frame.anchoredPosition += new Vector2(0f, 1000f);
        Engine.Step();
        Engine.Step();
        frame.anchoredPosition -= new Vector2(0f, 1000f);
        stick.OnRelease();
        // Six seconds pass so the reels have stopped before IsDoneSlotting and the message are
        // checked.
        Engine.Run(6f);
    }

    [Fact]
    public void SlotMachine_LeverPays500_DrawsAPrize_OffersFreeCoinsWhenLow_AndRefusesWithoutCoins()
    {
        // 800 coins, so a pull at 500 leaves 300 before the draw pays out.
        OpenScene(MenuPage.SLOT_MECHINE, 800);
        Assert.True(menu.SlotMechinePage.activeSelf);
        Assert.False(menu.InventoryPage.activeSelf);

        PullLever();

        // Fresh progress: the draw is a new piece (saved) or coins (1000, 1500, 200, 100 or none).
        int pieces = Progress.TotalUnlockPieces;
        // 800 - 500 = 300. A new piece keeps the balance at 300. Prizes of 1000, 1500, 200 or 100
        // give 1300, 1800, 500 or 400, and no prize leaves 300.
        Assert.True(pieces == 1 && Progress.Coins == 300 || pieces == 0 && new[] { 300, 400, 500, 1300, 1800 }.Contains(Progress.Coins), pieces + " pieces, " + Progress.Coins + " coins");
        Assert.True(menu.slotMechine.IsDoneSlotting);
        Assert.Contains(menu.slotMechine.puzzleAnimation.MessageText.text, new[] { "Great!", "Try Again!", "1000 Coins", "1500 Coins", "200 Coins", "100 Coins" });
        // The free-coins offer is shown exactly when the balance is under 1000.
        Assert.Equal(Progress.Coins < 1000, menu.slotMechine.FreeCoinsScript.gameObject.activeSelf);

        // From 450, watching adds 800 to reach 1250 and hides the offer.
        Progress.Coins = 450;
        menu.slotMechine.FreeCoinsScript.OnWatch();
        Assert.Equal(1250, Progress.Coins);
        Assert.False(menu.slotMechine.FreeCoinsScript.gameObject.activeSelf);

        // 499 is one coin under a pull's 500, so the pull is refused with Insufficient Coins,
        // nothing is charged and the lever stays pullable.
        Progress.Coins = 499;
        PullLever();
        Assert.Equal("Insufficient Coins", MenuScene.Answer(false));
        Assert.Equal(499, Progress.Coins);
        Assert.True(menu.slotMechine.stick.IsAbleToPull);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Gallery_OpensOnATapOnALockedTeam_BuysAPieceFor10000_RefusesWithoutCoins_AndTheRemainingEightFor64000UnlockTheItem()
    {
        // 15000 coins covers one piece at 10000, leaving 5000, but not a second.
        OpenScene(MenuPage.INVENTORY_MENU, 15000);
        Assert.True(menu.InventoryPage.activeSelf);
        Assert.False(menu.SlotMechinePage.activeSelf);
        ItemData team = menu.teamGallery.GetMainSlotItemData();
        // The main slot's team must be neither unlocked by default nor IAP for a tap to open its
        // gallery.
        Assert.False(team.UnlockDefault || team.IAP);

        // A tap on the main cell (its button, as the cell's prefab holds it).
        menu.teamGallery.uiScrolling.GetMainSlotUiScrollEvent.GetComponent<Button>().onClick.Invoke();
        Assert.True(menu.GalleryPage.activeSelf);
        // Piece 4 is chosen, so after the purchase the team's progress is the single bit 1 << 4 =
        // 16, with one piece counted and no item.
        menu.gallerySelection.PiecesPressed(4);
        menu.gallerySelection.OnNext();
        Assert.Equal("Buy Puzzle", MenuScene.Answer(true));

        Assert.Equal(5000, Progress.Coins);
        Assert.Equal(1 << 4, Progress.ItemProgress[(int)ItemType.TeamItem][team.ItemID]);
        Assert.Equal(1, Progress.UnlockPiecesCount[(int)ItemType.TeamItem]);
        Assert.Equal(0, Progress.UnlockItemsCount[(int)ItemType.TeamItem]);

        // A second purchase from 5000 is confirmed, then refused, and the balance does not change.
        menu.gallerySelection.OnNext();
        Assert.Equal("Buy Puzzle", MenuScene.Answer(true));
        Assert.Equal("Insufficient Coins", MenuScene.Answer(false));
        Assert.Equal(5000, Progress.Coins);

        // Eight remaining pieces at 8000 cost 64000, and the extra coin shows the exact charge by
        // leaving 1.
        Progress.Coins = 8 * 8000 + 1;
        menu.gallerySelection.UnlockRemaining();
        menu.gallerySelection.OnNext();
        Assert.Equal("Buy Puzzle", MenuScene.Answer(true));
        Assert.Equal(1, Progress.Coins);
        Assert.True(menu.teamGallery.GetMainSlotItemData().Unlock);
        // Nine pieces counted in all (1 + 8), and the completed team counted once as an item.
        Assert.Equal(9, Progress.UnlockPiecesCount[(int)ItemType.TeamItem]);
        Assert.Equal(1, Progress.UnlockItemsCount[(int)ItemType.TeamItem]);

        // Escape after a second closes the gallery, and half a second later the inventory page is
        // active again.
        Engine.Run(1f);
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(0.5f);
        Assert.True(menu.InventoryPage.activeSelf);

        // Owned now: its Next is hidden and a tap on its cell opens nothing.
        Assert.False(menu.teamGallery.NextButton.transform.parent.gameObject.activeSelf);
        menu.teamGallery.uiScrolling.GetMainSlotUiScrollEvent.GetComponent<Button>().onClick.Invoke();
        Assert.False(menu.GalleryPage.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// An UnlockSystem on the item database, with fresh progress.
    /// </summary>
    private static UnlockSystem Unlocker(out ItemDatabase items)
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameObject go = new GameObject("Unlock");
        DatabaseManager databases = go.AddComponent<DatabaseManager>();
        databases.LoadDatabase(DatabaseType.EffectDatabase);
        databases.LoadDatabase(DatabaseType.StadiumDatabase);
        databases.LoadDatabase(DatabaseType.TeamDatabase);
        databases.LoadDatabase(DatabaseType.ItemDatabase);
        items = databases.ItemDatabase;
        UnlockSystem unlock = go.AddComponent<UnlockSystem>();
        // Init binds the system to this item database, the same instance the tests query with
        // GetItem.
        unlock.Init(items);
        return unlock;
    }

    [Fact]
    public void UnlockPiece_TheLastPieceCompletesTheItem_AndCountsItOnce()
    {
        UnlockSystem unlock = Unlocker(out ItemDatabase items);
        ItemProgressData teams = Progress.ItemProgress[(int)ItemType.TeamItem];
        // T5 gets every piece bit except bit 6, so only piece 6 is missing and LastPieceLeft
        // holds.
        teams["T5"] = ItemData.MaxItemProgress & ~(1 << 6);

        Assert.True(items.GetItem(ItemType.TeamItem, "T5").LastPieceLeft);
        // Unlocking piece 6 completes T5, counting one piece and one item.
        unlock.UnlockItem(ItemType.TeamItem, "T5", 6);

        Assert.True(items.GetItem(ItemType.TeamItem, "T5").Unlock);
        Assert.Equal(1, Progress.UnlockPiecesCount[(int)ItemType.TeamItem]);
        Assert.Equal(1, Progress.UnlockItemsCount[(int)ItemType.TeamItem]);

        // Piece 0 of T6 is saved as bit 1, while piece 9 leaves the value at 1 and adds no count,
        // so pieces reach 2 and items stay at 1.
        unlock.UnlockItem(ItemType.TeamItem, "T6", 0);
        unlock.UnlockItem(ItemType.TeamItem, "T6", 9);
        Assert.Equal(1, teams["T6"]);
        Assert.Equal(2, Progress.UnlockPiecesCount[(int)ItemType.TeamItem]);
        Assert.Equal(1, Progress.UnlockItemsCount[(int)ItemType.TeamItem]);
    }

    [Fact]
    public void UnlockWholeItem_CountsOnlyTheLockedPieces_LeavesDefaultItems_AndNeverCountsIAP()
    {
        UnlockSystem unlock = Unlocker(out ItemDatabase items);
        ItemProgressData stadiums = Progress.ItemProgress[(int)ItemType.StadiumItem];
        // S3 starts with bits 0 to 2 set (0x7), three pieces owned.
        stadiums["S3"] = 0x7;

        // A whole-item unlock sets MaxItemProgress and counts only the pieces not yet owned: 6
        // here, beside the 3 already held.
        unlock.UnlockItem(ItemType.StadiumItem, "S3");
        // S1's progress stays 0 and nothing is counted for it.
        unlock.UnlockItem(ItemType.StadiumItem, "S1");
        Assert.Equal(ItemData.MaxItemProgress, stadiums["S3"]);
        Assert.Equal(0, stadiums["S1"]);
        Assert.Equal(6, Progress.UnlockPiecesCount[(int)ItemType.StadiumItem]);
        Assert.Equal(1, Progress.UnlockItemsCount[(int)ItemType.StadiumItem]);

        // ST1 ignores a piece unlock, keeping progress 0. Its whole unlock marks it Unlock yet
        // leaves the team piece and item counts at 0.
        unlock.UnlockItem(ItemType.TeamItem, "ST1", 2);
        Assert.Equal(0, Progress.ItemProgress[(int)ItemType.TeamItem]["ST1"]);
        unlock.UnlockItem(ItemType.TeamItem, "ST1");
        Assert.True(items.GetItem(ItemType.TeamItem, "ST1").Unlock);
        Assert.Equal(0, Progress.UnlockPiecesCount[(int)ItemType.TeamItem] + Progress.UnlockItemsCount[(int)ItemType.TeamItem]);
    }

    [Fact]
    public void LuckyDraw_SavesNewPieces_AndOwnedPiecesGiveOnlyCoinsOrNothing()
    {
        UnlockSystem unlock = Unlocker(out ItemDatabase items);
        // Seed 7 fixes the sequence of the 60 draws.
        UnityEngine.Random.InitState(7);
        int coins = 0;
        for (int i = 0; i < 60; i++)
        {
            int pieces = Progress.TotalUnlockPieces;
            ItemData draw = unlock.LuckyDraw();
            // Coins won by this draw, measured against the balance after the previous one.
            int won = Progress.Coins - coins;
            coins = Progress.Coins;
            // A piece draw never picks an item that is unlocked by default or IAP.
            Assert.False(draw.Type != ItemType.CoinItem && (draw.UnlockDefault || draw.IAP));
            if (draw.Type == ItemType.CoinItem)
            {
                // A coin draw's ItemProgress holds the amount paid, and a zero payout is Failed.
                Assert.Equal(draw.ItemProgress, won);
                Assert.Equal(won > 0 ? ItemResult.Earned : ItemResult.Failed, draw.Result);
            }
            else if (draw.Result == ItemResult.Failed)
            {
                // A failed piece draw landed on a piece already owned, so the piece total is
                // unchanged.
                Assert.Equal(pieces, Progress.TotalUnlockPieces);
                Assert.True(draw.PiecesProgress[draw.PieceIndex]);
            }
            else
            {
                Assert.Equal(pieces + 1, Progress.TotalUnlockPieces);
                Assert.True(items.GetItem(draw.Type, draw.ItemID).PiecesProgress[draw.PieceIndex]);
                // Result is Completed exactly when the drawn item's LastPieceLeft holds.
                Assert.Equal(draw.LastPieceLeft, draw.Result == ItemResult.Completed);
            }
        }

        // Every piece owned: coins of the first or second draw, or the owned item failed; no piece counts.
        foreach (ItemType type in new[] { ItemType.TeamItem, ItemType.StadiumItem, ItemType.EffectItem })
        {
            // Every team, stadium and effect item is set to MaxItemProgress, so any piece drawn is
            // already owned.
            items.GetItemIDList(type).ForEach(id => Progress.ItemProgress[(int)type][id] = ItemData.MaxItemProgress);
        }
        int owned = Progress.TotalUnlockPieces;
        for (int i = 0; i < 40; i++)
        {
            coins = Progress.Coins;
            ItemData draw = unlock.LuckyDraw();
            // Each draw now pays 0, 100, 200, 1000 or 1500 and is a coin draw or a failure, so the
            // piece total never moves.
            Assert.Contains(Progress.Coins - coins, new[] { 0, 100, 200, 1000, 1500 });
            Assert.True(draw.Type == ItemType.CoinItem || draw.Result == ItemResult.Failed);
        }
        Assert.Equal(owned, Progress.TotalUnlockPieces);
    }
}
