/*
 * Defines the serializable player progress record saved by GameDataManager: coins, item unlock
 * bitmasks, try-out timers, customization and story state. Per-item-type data lives in lists and
 * arrays of three, indexed by (int)ItemType as ItemDatabase does, and the Total properties sum
 * across them. UpgradeData migrates an older loaded record one schema version at a time, with each
 * step resetting or recomputing the fields that version introduced. ItemProgressData and
 * TryOutProgressData are dictionaries whose indexers return a default for a missing key instead of
 * throwing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class GameProgress
{
    /// <summary>
    /// Format for every timestamp string here and for GameDataManager's save stamp; each of these
    /// is taken from UTC.
    /// </summary>
    public const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
    public static int Version = 3;

    public int Coins;
    public string LastDailyRewardTime;
    public bool FirstStartPlay;
    public int LeaderBoardAccumulativeScore;
    public int SkillPoints;
    public int CurrentStayRegion;
    public int CurrentStayEvent;
    public int LastUnlockedEvent;
    public bool ClearStoryMode;
    public int ClearStoryModeCount;

    /// <summary>
    /// Schema version the object was created or last upgraded under; a new object starts at the
    /// current Version.
    /// </summary>
    public int VersionCode = GameProgress.Version;
    /// <summary>
    /// One piece-progress dictionary per item type, so the (int)ItemType of team, stadium and
    /// effect items must fall in 0 to 2 to index this and the arrays below.
    /// </summary>
    public List<ItemProgressData> ItemProgress = new List<ItemProgressData>(totalItemType) { new ItemProgressData(), new ItemProgressData(), new ItemProgressData() };
    public int[] UnlockPiecesCount = new int[totalItemType];
    public int[] UnlockItemsCount = new int[totalItemType];
    public int[] TotalItemsCount = new int[totalItemType];
    public string CreatedTimestamp = DateTime.UtcNow.ToString(GameProgress.TIME_FORMAT);
    public string LastModifiedTimestamp = String.Empty;
    public string OwnerID = String.Empty;
    public TryOutProgressData TryOutProgress = new TryOutProgressData();
    public string LastPromotionTimestamp = String.Empty;

    public string[] CustomizeTeamMembers = new string[] { String.Empty, String.Empty, String.Empty };
    /// <summary>
    /// Three rows of three stats, each starting at 50; Version3 resets them to the same values.
    /// </summary>
    public int[,] CustomizeTeamStats = new int[,] { { 50, 50, 50 }, { 50, 50, 50 }, { 50, 50, 50 } };
    public string CustomizeTeamCountry = "F1";
    public string CustomizeBallEffect = "E1";
    public List<int> StoryProgress = new List<int>();
    public bool SeenSkillPoint = true;

    private static int totalItemType = 3;

    public int TotalItems { get { int total = 0; for (int i = 0; i < totalItemType; i++) { total += TotalItemsCount[i]; } return total; } }
    /// <summary>
    /// Every item has MaxPieces pieces, e.g. 10 items × 9 = 90 pieces.
    /// </summary>
    public int TotalPieces { get { return (TotalItems * ItemData.MaxPieces); } }
    public int TotalUnlockItems { get { int total = 0; for (int i = 0; i < totalItemType; i++) { total += UnlockItemsCount[i]; } return total; } }
    public int TotalUnlockPieces { get { int total = 0; for (int i = 0; i < totalItemType; i++) { total += UnlockPiecesCount[i]; } return total; } }

    /// <summary>
    /// Copies every field from progress; lists, arrays and the try-out dictionary are assigned by
    /// reference, so both objects share them afterwards.
    /// </summary>
    public void Overwrite(GameProgress progress)
    {
        VersionCode = progress.VersionCode;
        Coins = progress.Coins;
        LastDailyRewardTime = progress.LastDailyRewardTime;
        ItemProgress = progress.ItemProgress;
        FirstStartPlay = progress.FirstStartPlay;
        UnlockPiecesCount = progress.UnlockPiecesCount;
        UnlockItemsCount = progress.UnlockItemsCount;
        TotalItemsCount = progress.TotalItemsCount;
        CreatedTimestamp = progress.CreatedTimestamp;
        LastModifiedTimestamp = progress.LastModifiedTimestamp;
        LastPromotionTimestamp = progress.LastPromotionTimestamp;
        OwnerID = progress.OwnerID;
        TryOutProgress = progress.TryOutProgress;
        LeaderBoardAccumulativeScore = progress.LeaderBoardAccumulativeScore;
        CustomizeTeamMembers = progress.CustomizeTeamMembers;
        CustomizeTeamStats = progress.CustomizeTeamStats;
        CustomizeTeamCountry = progress.CustomizeTeamCountry;
        CustomizeBallEffect = progress.CustomizeBallEffect;
        SkillPoints = progress.SkillPoints;
        StoryProgress = progress.StoryProgress;
        CurrentStayRegion = progress.CurrentStayRegion;
        CurrentStayEvent = progress.CurrentStayEvent;
        LastUnlockedEvent = progress.LastUnlockedEvent;
        SeenSkillPoint = progress.SeenSkillPoint;
        ClearStoryMode = progress.ClearStoryMode;
        ClearStoryModeCount = progress.ClearStoryModeCount;
    }

    /// <summary>
    /// Runs one step for each i from fromVersion up to toVersion-1, applying version i+1: from 1 to
    /// 3 runs Version2 then Version3, and from 0 runs all three. Steps outside 1 to 3 match no case
    /// and change nothing but VersionCode.
    /// </summary>
    public void UpgradeData(int fromVersion, int toVersion)
    {
        VersionCode = GameProgress.Version;

        for (int i = fromVersion; i < toVersion; ++i)
        {
            switch (i + 1) //Since the given value is index 0 while version is 1
            {
                case 1:
                    Version1();
                    break;
                case 2:
                    Version2();
                    break;
                case 3:
                    Version3();
                    break;
            }
        }
    }

    #region Upgrade for every version
    /// <summary>
    /// Migrates to version 1 by resetting counters and stamps, then rebuilding the unlock counts
    /// from each saved item's bitmask.
    /// </summary>
    private void Version1()
    {
        FirstStartPlay = true;
        UnlockPiecesCount = new int[totalItemType];
        UnlockItemsCount = new int[totalItemType];
        TotalItemsCount = new int[totalItemType];
        CreatedTimestamp = DateTime.UtcNow.ToString(GameProgress.TIME_FORMAT);
        LastModifiedTimestamp = String.Empty;
        OwnerID = String.Empty;

        //Unlock count upgrader
        for (int x = 0; x < ItemProgress.Count; x++)
        {
            var itemProgress = ItemProgress[x];
            foreach (string key in itemProgress.Keys)
            {
                int checker = itemProgress[key];
                // A full mask counts as a whole item: MaxPieces pieces plus one unlocked item.
                if (checker == ItemData.MaxItemProgress)
                {
                    UnlockPiecesCount[x] += ItemData.MaxPieces;
                    UnlockItemsCount[x] += 1;
                }
                else
                {
                    // Otherwise only the first MaxPieces bits of the value's bytes are counted; on
                    // a little-endian platform these are the low nine bits, so a value of 5
                    // (binary 101) adds two pieces.
                    System.Collections.BitArray bits = new System.Collections.BitArray(BitConverter.GetBytes(checker));
                    bits.Length = ItemData.MaxPieces;
                    for (int i = 0; i < bits.Length; i++)
                    {
                        if (bits[i])
                        {
                            UnlockPiecesCount[x] += 1;
                        }
                    }
                }
            }
        }
    }
    
    private void Version2()
    {
        // Version 2 adds try-out timers and the promotion stamp, both starting empty.
        TryOutProgress = new TryOutProgressData();
        LastPromotionTimestamp = String.Empty;
    }

    private void Version3()
    {
        // Version 3 resets the leaderboard, customization, skill and story fields to the same
        // defaults a new object gets.
        LeaderBoardAccumulativeScore = 0;
        CustomizeTeamMembers = new string[] { String.Empty, String.Empty, String.Empty };
        CustomizeTeamStats = new int[,] { { 50, 50, 50 }, { 50, 50, 50 }, { 50, 50, 50 } };
        CustomizeTeamCountry = "F1";
        CustomizeBallEffect = "E1";
        SkillPoints = 0;
        StoryProgress = new List<int>();
        CurrentStayRegion = 0;
        CurrentStayEvent = 0;
        LastUnlockedEvent = 0;
        SeenSkillPoint = true;
        ClearStoryMode = false;
        ClearStoryModeCount = 0;
    }
    #endregion
}

[Serializable]
public class ItemProgressData : SerializeDictionary<string, int>
{
    public int this[string key]
    {
        get
        {
            // A missing key reads as 0 without being added, so reading never grows the dictionary.
            if (!ContainsKey(key))
            {
                return 0;
            }
            return data[key];
        }
        set
        {
            // Writing to a new key adds it first, then stores the value.
            if (!ContainsKey(key))
            {
                this.Add(key, 0);
            }
            data[key] = value;
        }
    }
}

[Serializable]
public class TryOutProgressData : SerializeDictionary<string, TryOutData>
{
    public TryOutData this[string key]
    {
        get
        {
            if (!ContainsKey(key))
            {
                // A missing key yields a fresh TryOutData that is not stored; changes to it
                // persist only if it is assigned back through the setter.
                return new TryOutData();
            }
            return data[key];
        }
        set
        {
            if (!ContainsKey(key))
            {
                this.Add(key, new TryOutData());
            }
            data[key] = value;
        }
    }
}

[Serializable]
public class TryOutData
{
    /// <summary>
    /// Ticks is the DateTime tick count at the try-out start; Durations holds elapsed seconds that
    /// ItemData.OnTryOut only ever raises.
    /// </summary>
    public long Ticks;
    public double Durations;
}
