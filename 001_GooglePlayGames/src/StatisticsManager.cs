using System;
using System.Collections.Generic;
using Galretix.Framework.Util;
using LitJson;
using UnityEngine;

/// <summary>
/// Records what the player does in the current session. Sessions are kept on this device only
/// (PlayerPrefs); nothing is sent anywhere.
/// </summary>
public class StatisticsManager : Singleton<StatisticsManager>
{
    private const string LocalSessionsKey = "LOCAL_ANALYTICS";

    /// <summary>
    /// One recorded session: when it started and its events in order.
    /// </summary>
    public class AnalyticsData
    {
        public string Start = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public List<string> Events = new List<string>();
    }

    private AnalyticsData current = new AnalyticsData();
    private List<AnalyticsData> sessions = new List<AnalyticsData>();

    /// <summary>
    /// Appends the current session to the stored ones and starts a new session. With fromDisk the
    /// stored list is read back first; an empty session is not stored.
    /// </summary>
    public void SaveCurrentSessionToLocal(bool fromDisk)
    {
        if (current.Events.Count == 0)
        {
            return;
        }

        if (fromDisk && PlayerPrefs.HasKey(LocalSessionsKey))
        {
            sessions = JsonMapper.ToObject<List<AnalyticsData>>(PlayerPrefs.GetString(LocalSessionsKey));
        }

        sessions.Add(current);
        PlayerPrefs.SetString(LocalSessionsKey, JsonMapper.ToJson(sessions));
        PlayerPrefs.Save();
        current = new AnalyticsData();
    }

    public void LogScreen(string screen)
    {
        Record("Screen", screen);
    }

    /// <summary>
    /// T only tags the event (callers pass IDs as strings); the value is recorded as given.
    /// </summary>
    public void LogMenuEvent<T>(AnalyticsMenuEvent menuEvent, object value)
    {
        Record(menuEvent.ToString(), value);
    }

    public void LogMenuEvent(AnalyticsMenuEvent menuEvent, string value)
    {
        Record(menuEvent.ToString(), value);
    }

    public void LogTutorialEvent(bool started)
    {
        Record("Tutorial", started);
    }

    public void LogPerformanceStoryEvent(int rating, int level)
    {
        Record("StoryPerformance", rating, level);
    }

    public void LogClearGameStoryEvent()
    {
        Record("StoryCleared");
    }

    public void LogResetStoryEvent(bool isNewGame)
    {
        Record("StoryReset", isNewGame);
    }

    public void LogCharacterCustomizationStoryEvent(string flagId, string member1, string member2, string member3)
    {
        Record("StoryCustomization", flagId, member1, member2, member3);
    }

    public void LogSkillPointsAllocationStoryEvent(int stat, int points)
    {
        Record("SkillPoints", stat, points);
    }

    public void LogSlotMachinePullEvent()
    {
        Record("SlotMachinePull");
    }

    public void LogPuzzleUnlockEvent(string itemId, int piece, MenuPage page)
    {
        Record("PuzzleUnlock", itemId, piece, page);
    }

    public void LogInventoryPurchaseEvent(AnalyticsInventoryPurchaseEvent purchase)
    {
        Record("InventoryPurchase", purchase);
    }

    public void LogDailyRewardCollectedEvent()
    {
        Record("DailyReward");
    }

    public void LogDoubleMatchRewardEvent()
    {
        Record("DoubleMatchReward");
    }

    public void LogIAPPurchaseEvent(string productId)
    {
        Record("IAPPurchase", productId);
    }

    public void LogFBShareEvent()
    {
        Record("Share");
    }

    public void LogRateUsEvent(RatingResponse response)
    {
        Record("RateUs", response);
    }

    /// <summary>
    /// A game, match or round ended: its result for the player and the seconds played.
    /// </summary>
    public void LogGameFlowEvent(AnalyticsGameFlowEvent flowEvent, AnalyticsGameResult result, float seconds)
    {
        Record(flowEvent.ToString(), result, Mathf.RoundToInt(seconds));
    }

    /// <summary>
    /// How often an action (AnalyticsGameplayEvent, AnalyticsSpikeEvent) was played in a game.
    /// </summary>
    public void LogGameplayEvent(string action, int count)
    {
        Record("Gameplay", action, count);
    }

    private void Record(string name, params object[] values)
    {
        current.Events.Add(values.Length == 0 ? name : name + ": " + string.Join(", ", values));
    }
}
