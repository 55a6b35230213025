/*
 * Displays a coin reward amount and the wait until the next gift, then opens; the done button
 * closes it.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class DailyRewardDialog : DialogBehaviour {

	private const string TEXT_QUANTITY_FORMAT  = "{0:n0} COINS";
	private const string COUNTDOWN_TIME_FORMAT = "NEXT FREE GIFT IN {0}H {1}M";

	[SerializeField]
	private Text quantityText;

	[SerializeField]
	private Text countDownText;

	public void Show(string rewardId, int quantity, TimeSpan timeLeftForNextReward, Action onDismissCallback) {
		quantityText.text = string.Format(TEXT_QUANTITY_FORMAT, quantity);
		// Uses the Hours and Minutes parts rather than totals, so a span of 1 day 2h 5m reads "2H
		// 5M".
		countDownText.text = string.Format(COUNTDOWN_TIME_FORMAT, timeLeftForNextReward.Hours, timeLeftForNextReward.Minutes);
        	
		Show(onDismissCallback);
	}

	public void OnTapDoneButton() {
		Close();
	}

}
