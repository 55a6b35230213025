using System;
using UnityEngine;
using Galretix.Framework.Util;

public class MatchRewardManager : MonoBehaviour
{
	// Inspector referances
	[SerializeField] private MatchRewardDefaultDialog defaultDialog;
	[SerializeField] private MatchRewardAdDialog adDialog;


	// Internal variables
	private int lastRewardQuantity;


	void Awake()
	{
		adDialog.Init();
		defaultDialog.Init();
	}


	/// <summary>
	/// Shows the ad dialog only when a rewarded video can play; otherwise the plain dialog. The
	/// quantity is kept so the video callback can grant it again.
	/// </summary>
	public void Show(int rewardQuantity, bool isRewardVideoAvailable, Action onDismissCallback)
	{
		lastRewardQuantity = rewardQuantity;

		if (isRewardVideoAvailable)
		{
			adDialog.Show(rewardQuantity, OnTapDoubleRewardCallback, onDismissCallback);
		}
		else
		{
			defaultDialog.Show(rewardQuantity, onDismissCallback);
		}
	}


	public void ProvisionMatchReward(int rewardQuantity)
	{
		RewardSystem.Instance.AddCoins(rewardQuantity);
	}


	#region Callbacks 
	private void OnTapDoubleRewardCallback()
	{
		// Back navigation is off while the video plays, until its close. When no video can be
		// shown, closing the ad dialog restores the state from before the dialog.
		BackNavigation.Instance.IsOn = false;
		if (!AdManager.Instance.ShowRewardedVideo(OnCompleteRewardVideo, OnCloseRewardVideo))
		{
			adDialog.Close();
		}
	}


	/// <summary>
	/// Adds lastRewardQuantity a second time, which doubles the reward. This assumes the base
	/// reward is granted elsewhere.
	/// </summary>
	private void OnCompleteRewardVideo()
	{
		StatisticsManager.Instance.LogDoubleMatchRewardEvent();
		ProvisionMatchReward(lastRewardQuantity);
		adDialog.Close();
	}


	private void OnCloseRewardVideo()
	{
		adDialog.Close();
		BackNavigation.Instance.IsOn = true;
	}
	#endregion
}
