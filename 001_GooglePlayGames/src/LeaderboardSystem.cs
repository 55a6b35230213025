/*
 * Wraps the Google Play Games leaderboard. When signed in, it opens the leaderboard UI; otherwise
 * it shows a sign-in message box tied to the back-navigation stack. Each posted score is added to
 * a saved running total, which is reported only when the player is authenticated.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Galretix.Framework.Util;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using System;

public class LeaderboardSystem : Singleton<LeaderboardSystem>
{
    private const string LEADERBOARD_ID_1 = "LEADERBOARD_ID_PLACEHOLDER";
    
	public LeaderboardSystem ()
	{
	}

    public void ShowAllLeaderboard(Canvas canvas, System.Action callback)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            // The OK button closes the box, pops the back-navigation entry and calls callback; the
            // back action below closes the box without calling callback.
            MessageEvent messageEvent = MessageBox.ShowMessageOk(canvas, "Oops!", "You are currently not sign in to Google. Please sign in to access this feature.", (e) =>
                {
                    MessageBox.Close(e);
                    BackNavigation.Instance.RemoveEvent();

                    callback();
                });

            BackNavigation.Instance.RegisterEvent(() =>
                {
                    MessageBox.Close(messageEvent);
                    BackNavigation.Instance.RemoveEvent();
                });
        }
    }

    public void PostAccumulativeScore(int _score)
    {
        // The total is kept and saved locally even when not signed in, so later reports include
        // scores earned offline; for example, a stored 120 plus 30 reports 150.
        int newScore = GameDataManager.Instance.GameProgress.LeaderBoardAccumulativeScore + _score;
        GameDataManager.Instance.GameProgress.LeaderBoardAccumulativeScore = newScore;
        GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);

        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(newScore, LEADERBOARD_ID_1, (bool success) =>
                {
                    Debug.Log("[PostAccumulativeScore]: " + success);
                });
        }
    }
}
