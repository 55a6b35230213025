/*
 * Rating dialog that optionally shows a Never button and reports the player's choice once through
 * a RatingResponse callback.
 */
using System;
using UnityEngine;

public class RateUsDialog : DialogBehaviour
{
	// Inspector referances
	[SerializeField] private GameObject neverButton;


	// Callbacks
	Action<RatingResponse> onResponseCallback;


	public void Show(bool showNeverButton, Action<RatingResponse> onResponseCallback, Action onDismissCallback)
	{
		this.onResponseCallback -= onResponseCallback;
		this.onResponseCallback += onResponseCallback;

		neverButton.SetActive(showNeverButton);

		Show(onDismissCallback);
	}


	#region UI Button callbacks 
	public void OnTapRatingButton(int responseCode)
	{
		Close();

		if (onResponseCallback != null)
		{
			RatingResponse response = RatingResponse.Later;

			// Codes 0, 1 and 2 become Never, Rate and Later; any other code stays Later. The
			// callback is then cleared so it fires only once.
			switch (responseCode)
			{
				case 0:
					response = RatingResponse.Never;
					break;

				case 1:
					response = RatingResponse.Rate;
					break;

				case 2:
					response = RatingResponse.Later;
					break;
			}

			onResponseCallback(response);
			onResponseCallback = null;
		}
	}
	#endregion
}
