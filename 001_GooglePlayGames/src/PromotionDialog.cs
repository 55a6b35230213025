/*
 * Shows a promo dialog that remembers a click callback; tapping the promo closes the dialog first,
 * then calls that callback.
 */
using System;
using UnityEngine;

public class PromotionDialog : DialogBehaviour
{
	private Action onPromoClickCallback;


	public void Show(Action onPromoClickCallback, Action onDismissCallback)
	{
		this.onPromoClickCallback -= onPromoClickCallback;
		this.onPromoClickCallback += onPromoClickCallback;

		Show(onDismissCallback);
	}


	public void OnTapPromo()
	{
		Close();

		if (onPromoClickCallback != null)
		{
			onPromoClickCallback();
		}
	}
}
