/*
 * Reports Google Play Games achievements for the game's unlock counts and story progress, and
 * shows the achievements screen. ItemUnlocked and StoryModeUnlock compare counts against
 * thresholds and report 100 percent progress only for achievements the platform does not already
 * list as unlocked. Refresh replays the stored unlock counts through ItemUnlocked, so achievements
 * earned while signed out can be reported later. Every reporting path does nothing unless the
 * player is authenticated, and results only reach the log.
 */
using UnityEngine;
using Galretix.Framework.Util;
using GooglePlayGames;

public class AchievementSystem : Singleton<AchievementSystem> {

    /// <summary>
    /// These IDs are passed as they are to GetAchievement and ReportProgress.
    /// </summary>
    const string achievementUnlockFirstTeam = "ACHIEVEMENT_ID_FIRST_TEAM";
    const string achievementUnlockFirstStadium = "ACHIEVEMENT_ID_FIRST_STADIUM";
    const string achievementUnlockFirstBallEffects = "ACHIEVEMENT_ID_FIRST_BALL_EFFECT";
    const string achievementUnlock5Teams = "ACHIEVEMENT_ID_FIVE_TEAMS";
    const string achievementUnlock5BallEffects = "ACHIEVEMENT_ID_FIVE_BALL_EFFECTS";
    const string achievementUnlockFinishStoryModeFristTime = "ACHIEVEMENT_ID_FINISH_STORY_MODE";
    
    /// <summary>
    /// value is a count of unlocked items of the given type, and types other than team, effect and
    /// stadium are ignored.
    /// </summary>
    public void ItemUnlocked(int value, ItemType _type)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {

            if (_type == ItemType.TeamItem)
            {
                if (value > 0)
                {
                    Debug.Log("checking on team");

                    if (!PlayGamesPlatform.Instance.GetAchievement(achievementUnlockFirstTeam).IsUnlocked)
                    {
                        // Reporting 100 percent unlocks a standard achievement, and the callback
                        // only logs whether the request succeeded.
                        PlayGamesPlatform.Instance.ReportProgress(achievementUnlockFirstTeam, 100.0f, (bool success) =>
                        {
                            Debug.Log("Achievement Unlock: " + success);
                        });
                    }


                    // This check sits inside the value > 0 branch, so a count of 5 reports both
                    // the first-team and the five-teams achievement in one call.
                    if (value > 4)
                    {
                        if (!PlayGamesPlatform.Instance.GetAchievement(achievementUnlock5Teams).IsUnlocked)
                        {
                            PlayGamesPlatform.Instance.ReportProgress(achievementUnlock5Teams, 100.0f, (bool success) =>
                            {
                                Debug.Log("Achievement Unlock: " + success);
                            });
                        }
                    }
                }
            }
            else if (_type == ItemType.EffectItem)
            {
                if (value > 0)
                {
                    Debug.Log("checking on effect");

                    if (!PlayGamesPlatform.Instance.GetAchievement(achievementUnlockFirstBallEffects).IsUnlocked)
                    {
                        PlayGamesPlatform.Instance.ReportProgress(achievementUnlockFirstBallEffects, 100.0f, (bool success) =>
                        {
                            Debug.Log("Achievement Unlock: " + success);
                        });
                    }


                    // Effects use the same thresholds as teams: 1 or more for the first
                    // achievement, 5 or more for the second.
                    if (value > 4)
                    {
                        if (!PlayGamesPlatform.Instance.GetAchievement(achievementUnlock5BallEffects).IsUnlocked)
                        {
                            PlayGamesPlatform.Instance.ReportProgress(achievementUnlock5BallEffects, 100.0f, (bool success) =>
                            {
                                Debug.Log("Achievement Unlock: " + success);
                            });
                        }
                    }
                }
            }
            else if (_type == ItemType.StadiumItem)
            {
                // Stadiums have only a first-unlock achievement, so higher counts add nothing.
                if (value > 0)
                {
                    Debug.Log("checking on stadium");

                    if (!PlayGamesPlatform.Instance.GetAchievement(achievementUnlockFirstStadium).IsUnlocked)
                    {
                        PlayGamesPlatform.Instance.ReportProgress(achievementUnlockFirstStadium, 100.0f, (bool success) =>
                        {
                            Debug.Log("Achievement Unlock: " + success);
                        });
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any positive value counts as finishing story mode at least once.
    /// </summary>
    public void StoryModeUnlock(int value)
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            if (value > 0)
            {
                if (!PlayGamesPlatform.Instance.GetAchievement(achievementUnlockFinishStoryModeFristTime).IsUnlocked)
                {
                    PlayGamesPlatform.Instance.ReportProgress(achievementUnlockFinishStoryModeFristTime, 100.0f, (bool success) =>
                    {
                        Debug.Log("Achievement Unlock: " + success);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Each array index is cast to ItemType, so a count's position in UnlockItemsCount decides
    /// which item type it is checked as.
    /// </summary>
    public void Refresh()
    {
        int value = 0;
        for(int i = 0; i < GameDataManager.Instance.GameProgress.UnlockItemsCount.Length; i++)
        {
            value = GameDataManager.Instance.GameProgress.UnlockItemsCount[i];
            ItemUnlocked(value, (ItemType)i);
        }
    }

    /// <summary>
    /// When signed in, the callback is never invoked, and only the OK path of the sign-in prompt
    /// invokes it.
    /// </summary>
    public void ShowAchievement(Canvas canvas, System.Action callback)
    {
        if(PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            var message=  MessageBox.ShowMessageOk(canvas,
                "Oops!",
               "You are currently not sign in to Google. Please sign in to access this feature.", 
                (e) =>
                {
                    // Closing the box and removing the back event together keeps the back handler
                    // from acting on a box that is already closed.
                    MessageBox.Close(e);
					Singleton<BackNavigation>.Instance.RemoveEvent();
                    callback();
                });

			// Registered after the box is created so the handler can close that box; pressing back
			// closes it without invoking callback.
			Singleton<BackNavigation>.Instance.RegisterEvent( ()=>
			{
				MessageBox.Close( message);
				 Singleton<BackNavigation>.Instance.RemoveEvent();
			});
        }
    }
}
