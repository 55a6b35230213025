using System;
using System.Collections;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// The ads, through the ad network: an interstitial between matches and a rewarded video that pays
/// only when watched to its end. A build with NoAds starts no network, so no ad is ever cached.
/// </summary>
public class AdManager : Singleton<AdManager>
{
    private const string GameId = "YOUR_UNITY_ADS_GAME_ID";
    private const string InterstitialPlacement = "video";
    private const string RewardedVideoPlacement = "rewardedVideo";

    protected override void Awake()
    {
        base.Awake();
        if (!GameDataManager.Instance.GameData.NoAds)
        {
            Advertisement.Initialize(GameId);
        }
    }

    /// <summary>
    /// True when an ad of the type is loaded and can be shown now.
    /// </summary>
    public bool HasCachedAd(AdType type)
    {
        return Advertisement.IsReady(type == AdType.Interstitial ? InterstitialPlacement : RewardedVideoPlacement);
    }

    /// <summary>
    /// Shows an interstitial after delay seconds and calls onDismiss when it closes. False, and no
    /// call, when none is cached.
    /// </summary>
    public bool ShowInterstitial(Action onDismiss, float delay)
    {
        if (!HasCachedAd(AdType.Interstitial))
        {
            return false;
        }
        StartCoroutine(DelayShow(delay, InterstitialPlacement, result =>
        {
            if (onDismiss != null)
            {
                onDismiss();
            }
        }));
        return true;
    }

    /// <summary>
    /// Shows a rewarded video: onComplete when it was watched to its end, then onClose. False, and
    /// no call, when none is cached.
    /// </summary>
    public bool ShowRewardedVideo(Action onComplete, Action onClose)
    {
        if (!HasCachedAd(AdType.RewardedVideo))
        {
            return false;
        }
        Advertisement.Show(RewardedVideoPlacement, new ShowOptions { resultCallback = result =>
        {
            if (result == ShowResult.Finished && onComplete != null)
            {
                onComplete();
            }
            if (onClose != null)
            {
                onClose();
            }
        }});
        return true;
    }

    private IEnumerator DelayShow(float delay, string placement, Action<ShowResult> onResult)
    {
        yield return new WaitForSeconds(delay);
        Advertisement.Show(placement, new ShowOptions { resultCallback = onResult });
    }
}
