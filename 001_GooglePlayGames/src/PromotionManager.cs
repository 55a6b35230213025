/*
 * Decides when a promotion dialog is due and shows it. It is due only while now lies between the
 * game data's promotion start and end dates and at least 48 hours have passed since the stored
 * last showing. ShowDialog stores and saves the current time before opening the dialog, and
 * tapping the promo opens the coin shop.
 */
using System;
using UnityEngine;
using Galretix.Framework.Util;

public class PromotionManager : MonoBehaviour
{
	private const double SHOW_HOURS_INTERVAL = 48;
	private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";


	[SerializeField] private PromotionDialog dialog;

	private bool verboseMode = false;


	void Awake()
	{
		dialog.Init();
	}


	public void ShowDialog(Action onDismissCallback)
	{
		// Stamped when the dialog opens, not when it is dismissed, so the 48-hour gap counts from
		// opening.
		GameDataManager.Instance.GameProgress.LastPromotionTimestamp = DateTime.Now.ToString(TIME_FORMAT);
		GameDataManager.Instance.Save(GameDataType.GAME_PROGRESS);

		dialog.Show(OnTapPromo, onDismissCallback);
	}


	private void OnTapPromo()
	{
		CoinUISystem.Instance.ShowShop();
	}


	#region Properties 
	public bool ShouldShowPromotionDialog
	{
		get
		{
			bool shouldShow = false;
			DateTime now = DateTime.Now;
			DateTime lastImpressionTime = LastPromotionTime;

			if (now > GameDataManager.Instance.GameData.StartPromotionDate &&
				now < GameDataManager.Instance.GameData.EndPromotionDate)
			{
				// A stored time later than now, as after the clock is moved back, blocks the
				// dialog until the clock passes it. Example: last shown 10:00 Monday, now 09:00
				// Wednesday gives 47 hours, so not yet.
				if (lastImpressionTime < now)
				{
					if ((now - lastImpressionTime).TotalHours >= SHOW_HOURS_INTERVAL)
					{
						shouldShow = true;
						Log("It's time to show promotion!");
					}
					else
					{
						Log("Not time to show promotion yet!");
					}
				}
				else
				{
					Log("Time desynced!");
				}
			}

			return shouldShow;
		}
	}


	private DateTime LastPromotionTime
	{
		get
		{
			DateTime lastTimestamp = DateTime.MinValue;
			string lastTimestampStr = GameDataManager.Instance.GameProgress.LastPromotionTimestamp;

			// No stored time, or one that does not parse in TIME_FORMAT, gives DateTime.MinValue,
			// so the gap is huge and the dialog shows at the first check inside the promotion
			// window.
			if (!string.IsNullOrEmpty(lastTimestampStr) &&
				!DateTime.TryParseExact(lastTimestampStr, TIME_FORMAT, null, System.Globalization.DateTimeStyles.None, out lastTimestamp))
			{
				lastTimestamp = DateTime.MinValue;
			}

			return lastTimestamp;
		}
	}
	#endregion


	private void Log(string message)
	{
		if (!verboseMode) { return; }

		Debug.Log(string.Format("[PromotionManager] {0}", message));
	}
}
