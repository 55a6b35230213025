/*
 * Shows a coin amount with an optional double-reward action. Dismissing closes the dialog, while
 * the double-reward tap only invokes the callback and leaves the dialog open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MatchRewardAdDialog : DialogBehaviour {

	private const string TEXT_QUANTITY_FORMAT = "{0:n0} COINS";

	[SerializeField]
	private Text quantityText;

	private Action onDoubleRewardCallback;

	public void Show(int quantity, Action onDoubleRewardCallback, Action onDismissCallback) {
		// Removing before adding keeps the same delegate from being subscribed twice across
		// repeated Show calls, while a different delegate passed earlier stays subscribed.
		this.onDoubleRewardCallback -= onDoubleRewardCallback;
		this.onDoubleRewardCallback += onDoubleRewardCallback;

		quantityText.text = string.Format(TEXT_QUANTITY_FORMAT, quantity);
		Show(onDismissCallback);
	}

	public void OnTapDoubleRewardButton() {
		if (onDoubleRewardCallback != null)
			onDoubleRewardCallback();
	}

	public void OnTapDismissButton() {
		Close();
	}
}
