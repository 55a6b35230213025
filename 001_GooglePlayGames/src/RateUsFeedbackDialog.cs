/*
 * Feedback dialog that reports true for Submit or false for Later through a one-shot callback,
 * then clears it.
 */
using System;
using UnityEngine;

public class RateUsFeedbackDialog : DialogBehaviour
{
	// Callbacks
	Action<bool> onResponseCallback;


	public void Show(Action<bool> onResponseCallback, Action onDismissCallback)
	{
		// Removing before adding keeps the same delegate from being subscribed twice when Show is
		// called again.
		this.onResponseCallback -= onResponseCallback;
		this.onResponseCallback += onResponseCallback;

		Show(onDismissCallback);
	}


	#region UI Button callbacks 
	public void OnTapSubmitButton()
	{
		Close();

		if (onResponseCallback != null)
		{
			onResponseCallback(true);
			onResponseCallback = null;
		}
	}


	public void OnTapLaterButton()
	{
		Close();

		if (onResponseCallback != null)
		{
			onResponseCallback(false);
			onResponseCallback = null;
		}
	}
	#endregion
}
