/*
 * Runs the rating prompt: a yes/no question leads to the rating dialog or the feedback dialog, and
 * back navigation closes the question. Answers are saved as GameConfig.RatingPrompt, and
 * ShouldShowRatingDialog gates the prompt on that value and on wins since the last showing.
 */
using System;
using UnityEngine;
using Galretix.Framework.Util;

public class RateUsManager : MonoBehaviour
{
	private const int SHOW_FREQUENCY = 3;

	// Inspector referances
	[SerializeField] private Canvas canvas;
	[SerializeField] private RateUsDialog rateUsdialog;
	[SerializeField] private RateUsFeedbackDialog rateUsFeedbackDialog;

	private bool verboseMode = true;
	/// <summary>
	/// Both static counters live only for the running process and are not saved, so after a restart
	/// they start again from zero.
	/// </summary>
	private static int ratingShowCount = 0;

	void Awake()
	{
		rateUsdialog.Init();
		rateUsFeedbackDialog.Init();
	}


	private static int lastShownWinCount = 0;
	public void ShowDialog(Action onDismissCallback)
	{
		ratingShowCount++;
		lastShownWinCount = Singleton<GameDataManager>.Instance.GameData.GameWinCounts;
		int step = 0;

		MessageEvent e = MessageBox.ShowMessageYesNo(this.canvas, string.Empty, "Enjoying Roll Spike?", y_event =>
		{
			step++;
			MessageBox.Close(y_event);
			Singleton<BackNavigation>.Instance.RemoveEvent();
			ShowPositiveRatingDialog(HandleOnRatingResponseCallback, onDismissCallback);
		}, n_event =>
		{
			step++;
			MessageBox.Close(n_event);
			Singleton<BackNavigation>.Instance.RemoveEvent();
			ShowNegativeRatingDialog(onDismissCallback);
		});

		e.TitleBox.SetActive(false);

		// Back closes the question, and onDismissCallback runs here only while step is 0, since
		// after a yes or no the opened dialog handles dismissal.
		Singleton<BackNavigation>.Instance.RegisterEvent(()=>{
			MessageBox.Close(e);
			Singleton<BackNavigation>.Instance.RemoveEvent();
			if(step == 0 && onDismissCallback != null)
			{
				onDismissCallback();
			}
		});
	}


	#region Private methods 
	private void ShowPositiveRatingDialog(Action<RatingResponse> onResponseCallback, Action onDismissCallback)
	{
		bool showNeverButton = false;

		// Never appears only on every third showing, for example counts 3 and 6, and only while
		// RatingPrompt is 2 or more.
		if (GameDataManager.Instance.GameConfig.RatingPrompt >= 2 && ratingShowCount % SHOW_FREQUENCY == 0)
		{
			showNeverButton = true;
		}

		rateUsdialog.Show(showNeverButton, onResponseCallback, onDismissCallback);
	}


	private void ShowNegativeRatingDialog(Action onDismissCallback)
	{
		rateUsFeedbackDialog.Show(delegate(bool response)
		{
			if (response)
			{
				// Submitting sets RatingPrompt to 1, below 2, so ShouldShowRatingDialog returns
				// false from then on.
				GameDataManager.Instance.GameConfig.RatingPrompt = 1;
				GameDataManager.Instance.Save(GameDataType.GAME_CONFIG);
			}
		}, onDismissCallback);
	}


	private void HandleOnRatingResponseCallback(RatingResponse response)
	{
		if (response == RatingResponse.Rate)
		{
			Application.OpenURL("market://details?id=com.example.rollspike");
		}

		// The response's enum value is stored as is, so later prompts happen only if that value is
		// 2 or more.
		GameDataManager.Instance.GameConfig.RatingPrompt = (int)response;
		GameDataManager.Instance.Save(GameDataType.GAME_CONFIG);

		StatisticsManager.Instance.LogRateUsEvent(response);
	}
	#endregion


	private void Log(string message)
	{
		if (!verboseMode) { return; }

		Debug.Log(string.Format("[RateUsManager] {0}", message));
	}

	#region Properties 

	public bool ShouldShowRatingDialog
	{
		get
		{
			if (GameDataManager.Instance.GameConfig.RatingPrompt < 2)
			{
				Log("Already rated or dismissed forever!");
				return false;
			}
			// Example: 7 wins now and 4 at the last showing gives a gap of 3, which is enough.
			int numberGameWinGap = GameDataManager.Instance.GameData.GameWinCounts - lastShownWinCount;

			return numberGameWinGap >= SHOW_FREQUENCY;


		}
	}
	#endregion
}
