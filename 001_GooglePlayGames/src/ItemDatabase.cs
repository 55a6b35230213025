/*
 * Combines the team, stadium and effect databases with built-in coin and in-app purchase tables
 * into one lookup of ItemData by item type and ID. Init must run first, with GameDataManager's
 * progress already loaded, because it fills the tables and then recounts the saved per-type
 * totals. GetItem builds a new ItemData on every call, pulling the saved piece bitmask for
 * non-coin items from GameProgress, so its results are snapshots that are not written back.
 * Try-out starts are recorded in the same progress record and saved immediately.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ItemDatabase : MonoBehaviour, IDatabase
{
    public void Init(TeamDatabase teamDatabase, StadiumDatabase stadiumDatabase, EffectDatabase effectDatabase)
    {
        this.teamDatabase = teamDatabase;
        this.stadiumDatabase = stadiumDatabase;
        this.effectDatabase = effectDatabase;
        // The tables must exist before CheckSavedTotal, which calls GetItem on every listed item.
        LoadDatabase();
        CheckSavedTotal();
    }

    public void LoadDatabase()
    {
        LoadCoinDatabase();
        LoadIAPItemDatabase();
    }

    public List<string> GetItemIDList(ItemType type)
    {
        // Stays empty for any type not handled below.
        List<string> itemIDList = new List<string>();
        switch (type)
        {
            case ItemType.TeamItem:
                itemIDList = teamDatabase.GetTeamIDList();
                break;
            case ItemType.StadiumItem:
                itemIDList = stadiumDatabase.GetStadiumIDList();
                break;
            case ItemType.EffectItem:
                itemIDList = effectDatabase.GetPackageIDList;
                break;
            case ItemType.CoinItem:
                // Returns the stored list itself, not a copy.
                itemIDList = coinIDList;
                break;
        }

        return itemIDList;
    }

    public ItemData GetItem(ItemType itemType, string itemID)
    {
        ItemData itemData = null;
        int itemProgress = 0;

        // Coins have no saved progress; their value is passed as the progress argument instead.
        if (itemType != ItemType.CoinItem)
        {
            // An unsaved item reads as 0 through ItemProgressData's indexer, meaning no pieces.
            itemProgress = GameDataManager.Instance.GameProgress.ItemProgress[(int)itemType][itemID];
        }

        switch (itemType)
        {
            case ItemType.TeamItem:
                TeamData teamData = teamDatabase.GetTeamData(itemID);
                bool isIAP = false;
                string iapID = string.Empty;
                // Only teams are checked against the IAP table; stadium and effect items are
                // always built with IAP off.
                if (iapItemDatabase.ContainsKey(teamData.TeamID))
                {
                    isIAP = true;
                    iapID = iapItemDatabase[teamData.TeamID];
                }
                itemData = new ItemData(itemID, teamData.TeamName, itemProgress, itemType, teamData.UnlockDefault, teamData.Probability, teamData.TeamPreview, isIAP, iapID);
                break;
            case ItemType.StadiumItem:
                StadiumData stadiumData = stadiumDatabase.GetStadiumData(itemID);
                itemData = new ItemData(itemID, stadiumData.StadiumNickName, itemProgress, itemType, stadiumData.UnlockDefault, stadiumData.Probability, stadiumData.StadiumPreview, false, string.Empty);
                break;
            case ItemType.EffectItem:
                EffectPackages effectPackage = effectDatabase.GetPackage(itemID);
                itemData = new ItemData(itemID, effectPackage.PackageName, itemProgress, itemType, effectPackage.UnlockDefault, effectPackage.Probability, effectPackage.PreviewSprite, false, string.Empty);
                break;
            case ItemType.CoinItem:
                // An unknown coin ID makes the dictionary indexer throw KeyNotFoundException.
                CoinData coinData = coinDatabase[itemID];
                itemData = new ItemData(itemID, coinData.CoinName, coinData.CoinValue, itemType, true, coinData.Probability, coinData.CoinPreview, false, string.Empty);
                break;
        }

        return itemData;
    }

    /// <summary>
    /// One entry per ID in GetItemIDList order, zero for items not on try-out; each read goes
    /// through OnTryOut and may save progress.
    /// </summary>
    public List<TimeSpan> GetItemsTryOutRemaining(ItemType itemType)
    {
        List<string> itemIDs = GetItemIDList(itemType);
        List<TimeSpan> durations = new List<TimeSpan>();

        for (int i = 0; i < itemIDs.Count; ++i)
        {
            durations.Add(GetItem(itemType, itemIDs[i]).TryOutRemaining);
        }

        return durations;
    }

    public void TryOutItem(ItemType itemType, string itemID)
    {
        ItemData itemData = GetItem(itemType, itemID);
        // An item already on try-out keeps its original start; otherwise the timer restarts from
        // now with Durations cleared.
        if (!itemData.OnTryOut)
        {
            TryOutProgressData tryOut = GameDataManager.Instance.GameProgress.TryOutProgress;
            TryOutData data = tryOut[itemID];
            data.Ticks = DateTime.UtcNow.Ticks;
            data.Durations = 0;
            tryOut[itemID] = data;
            GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
        }
        else
        {
            Debug.LogWarning("ItemDatabase: Current item " + itemID + " not available for TryOut");
        }
    }

    #region Private Methods
    private void LoadCoinDatabase()
    {
        //CoinDatabase
        coinIDList = new List<string>();
        coinIDList.Add("C1");
        coinIDList.Add("C2");
        coinIDList.Add("C3");
        coinIDList.Add("C4");
        coinIDList.Add("C5");

        coinDatabase = new Dictionary<string, CoinData>();
        coinDatabase.Add("C1", new CoinData("coin-type2", 1000, 0.2f));
        coinDatabase.Add("C2", new CoinData("coin-type2", 1500, 0.1f));
        coinDatabase.Add("C3", new CoinData("coin-type3", 0, 0.05f));
        coinDatabase.Add("C4", new CoinData("coin-type1", 200, 0.2f));
        coinDatabase.Add("C5", new CoinData("coin-type1", 100, 0.4f));
    }

    private void LoadIAPItemDatabase()
    {
        //IAP
        iapItemDatabase = new Dictionary<string, string>();
        iapItemDatabase.Add("ST1", "rollspike.st1");
    }

    /// <summary>
    /// A per-type total that already equals the catalogue size is kept, and any other value is
    /// replaced by the count from CheckUnlockTotal. Progress is saved either way.
    /// </summary>
    private void CheckSavedTotal()
    {
        GameProgress gameProgress = GameDataManager.Instance.GameProgress;

        if (gameProgress.TotalItemsCount[(int)ItemType.TeamItem] != teamDatabase.GetTeamIDList().Count) //Team
        {
            gameProgress.TotalItemsCount[(int)ItemType.TeamItem] = CheckUnlockTotal(ItemType.TeamItem, teamDatabase.GetTeamIDList());
        }

        if (gameProgress.TotalItemsCount[(int)ItemType.StadiumItem] != stadiumDatabase.GetStadiumIDList().Count) //Stadium
        {
            gameProgress.TotalItemsCount[(int)ItemType.StadiumItem] = CheckUnlockTotal(ItemType.StadiumItem, stadiumDatabase.GetStadiumIDList());
        }

        if (gameProgress.TotalItemsCount[(int)ItemType.EffectItem] != effectDatabase.GetPackageIDList.Count) //Effect
        {
            gameProgress.TotalItemsCount[(int)ItemType.EffectItem] = CheckUnlockTotal(ItemType.EffectItem, effectDatabase.GetPackageIDList);
        }

        GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);
    }

    /// <summary>
    /// Counts items that are neither unlocked by default nor IAP, e.g. five teams with one default
    /// and one IAP give 3.
    /// </summary>
    private int CheckUnlockTotal(ItemType type, List<string> lists)
    {
        int total = 0;
        for (int i = 0; i < lists.Count; ++i)
        {
            ItemData data = GetItem(type, lists[i]);
            if (!data.UnlockDefault && !data.IAP)
            {
                total++;
            }
        }

        return total;
    }
    #endregion

    #region Attributes
    /// <summary>
    /// Set by Init; every lookup below depends on them.
    /// </summary>
    private TeamDatabase teamDatabase;
    private StadiumDatabase stadiumDatabase;
    private EffectDatabase effectDatabase;

    #region Coin Attributes
    private List<string> coinIDList;
    /// <summary>
    /// Keys match coinIDList, so every listed coin ID resolves in GetItem.
    /// </summary>
    private Dictionary<string, CoinData> coinDatabase;
    #endregion

    #region IAP Attributes
    /// <summary>
    /// Maps a team ID to the string passed to ItemData as its iapID.
    /// </summary>
    private Dictionary<string, string> iapItemDatabase;
    #endregion
    #endregion
}
