/*
 * Shows a coin amount, e.g. 1500 as "1,500 COINS" under an en-US culture, and closes when the
 * claim button is tapped.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class MatchRewardDefaultDialog : DialogBehaviour {
	
	private const string TEXT_QUANTITY_FORMAT  = "{0:n0} COINS";

	[SerializeField]
	private Text quantityText;

	public void Show(int quantity, Action onDismissCallback) {
		quantityText.text = string.Format(TEXT_QUANTITY_FORMAT, quantity);
		Show(onDismissCallback);
	}

	public void OnTapClaimButton() {
		Close();
	}

}
