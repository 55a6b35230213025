using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bookkeeping of one game session for the analytics: how long the game, each match and each round were played
/// (paused time excluded), how each ended for PLAYER_1 (the human), and how often each action was played. Each
/// part is reported to StatisticsManager as it ends, the action counts with the game.
/// </summary>
public class GameSessionStatistics
{
    private readonly Dictionary<string, int> actionCounts = new Dictionary<string, int>();
    // Indexed by AnalyticsGameFlowEvent: Game, Round, Match.
    private readonly float[] duration = new float[3];
    private readonly bool[] running = new bool[3];

    /// <summary>
    /// Adds the frame's time to the parts running; called each frame the game is processed.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < running.Length; i++)
        {
            if (running[i])
            {
                duration[i] += Time.deltaTime;
            }
        }
    }

    public void StartSession()
    {
        actionCounts.Clear();
        Begin(AnalyticsGameFlowEvent.Game);
    }

    public void StartMatch()
    {
        Begin(AnalyticsGameFlowEvent.Match);
    }

    public void StartRound()
    {
        Begin(AnalyticsGameFlowEvent.Round);
    }

    public void EndRound(PlayerSlot winner)
    {
        End(AnalyticsGameFlowEvent.Round, Result(winner));
    }

    /// <summary>
    /// Ends the match and the round whose point ended it.
    /// </summary>
    public void EndMatch(PlayerSlot winner)
    {
        EndRound(winner);
        End(AnalyticsGameFlowEvent.Match, Result(winner));
    }

    /// <summary>
    /// The game finished: ends it with its last match and round, and reports the action counts.
    /// </summary>
    public void EndSession(PlayerSlot winner)
    {
        EndMatch(winner);
        EndSession(Result(winner));
    }

    /// <summary>
    /// The game was abandoned: whatever is running ends as aborted.
    /// </summary>
    public void EndSession()
    {
        End(AnalyticsGameFlowEvent.Round, AnalyticsGameResult.Abort);
        End(AnalyticsGameFlowEvent.Match, AnalyticsGameResult.Abort);
        EndSession(AnalyticsGameResult.Abort);
    }

    public void IncrementActionCount(string actionName)
    {
        int count;
        actionCounts.TryGetValue(actionName, out count);
        actionCounts[actionName] = count + 1;
    }

    private void EndSession(AnalyticsGameResult result)
    {
        if (running[(int)AnalyticsGameFlowEvent.Game])
        {
            foreach (KeyValuePair<string, int> action in actionCounts)
            {
                StatisticsManager.Instance.LogGameplayEvent(action.Key, action.Value);
            }
        }
        End(AnalyticsGameFlowEvent.Game, result);
    }

    private void Begin(AnalyticsGameFlowEvent part)
    {
        running[(int)part] = true;
        duration[(int)part] = 0f;
    }

    private void End(AnalyticsGameFlowEvent part, AnalyticsGameResult result)
    {
        if (running[(int)part])
        {
            running[(int)part] = false;
            StatisticsManager.Instance.LogGameFlowEvent(part, result, duration[(int)part]);
        }
    }

    private static AnalyticsGameResult Result(PlayerSlot winner)
    {
        return winner == PlayerSlot.PLAYER_1 ? AnalyticsGameResult.Win : AnalyticsGameResult.Lose;
    }
}
