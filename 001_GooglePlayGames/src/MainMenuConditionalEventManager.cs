using Galretix.Framework.Util;
using UnityEngine;

/// <summary>
/// Offers the main menu's pending dialogs one at a time: the daily reward, then the promotion,
/// then the rate-us prompt, each after the previous one is dismissed.
/// </summary>
public class MainMenuConditionalEventManager : MonoBehaviour
{
    [SerializeField]
    private DailyRewardManager dailyRewardManager;

    [SerializeField]
    private PromotionManager promotionManager;

    [SerializeField]
    private RateUsManager rateUsManager;

    /// <summary>
    /// Starts the chain; runs when the main page has settled.
    /// </summary>
    public void DoCheck()
    {
        CheckDailyReward();
    }

    private void CheckDailyReward()
    {
        // A player who never collected the gift is new and gets the larger new-player amount.
        bool isNewPlayer = string.IsNullOrEmpty(Singleton<GameDataManager>.Instance.GameProgress.LastDailyRewardTime);
        string rewardId;
        int quantity;

        if (dailyRewardManager.HasDailyReward(isNewPlayer, out rewardId, out quantity))
        {
            dailyRewardManager.ShowDialog(rewardId, quantity, dailyRewardManager.TimeLeftToNextReward, () =>
            {
                dailyRewardManager.ProvisionReward(rewardId, quantity);
                CoinUISystem.Instance.SetCoinValue(Singleton<RewardSystem>.Instance.RealCoinsCount);
                CheckPromotion();
            });
        }
        else
        {
            CheckPromotion();
        }
    }

    private void CheckPromotion()
    {
        if (Singleton<GameDataManager>.Instance.GameData.ShowPromotion && promotionManager.ShouldShowPromotionDialog)
        {
            promotionManager.ShowDialog(CheckRating);
        }
        else
        {
            CheckRating();
        }
    }

    private void CheckRating()
    {
        if (rateUsManager.ShouldShowRatingDialog)
        {
            rateUsManager.ShowDialog(null);
        }
    }
}
