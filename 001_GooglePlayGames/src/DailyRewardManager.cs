using System;
using System.Collections.Generic;
using System.Globalization;
using Galretix.Framework.Util;

using UnityEngine;

/// <summary>
/// Grants a coin gift once per reward window. The windows are 7:00 to 18:59:59 and 19:00 to
/// 6:59:59, together covering the whole day.
/// </summary>
public class DailyRewardManager : MonoBehaviour {

	private const string TIME_FORMAT  = "yyyy-MM-dd HH:mm:ss";

	private class RewardData {
		public readonly TimeSpan Start;
		public readonly TimeSpan End;
		public readonly string RewardId;
		public readonly int RewardQuantity;
		
		public RewardData(TimeSpan start, TimeSpan end, string rewardId, int rewardQuantity) {
			Start = start;
			End = end;
			RewardId = rewardId;
			RewardQuantity = rewardQuantity;
		}
	}

	private bool verboseMode = false;

	[SerializeField]
	private DailyRewardDialog dialog;

	private List<RewardData> rewardDataTable = new List<RewardData>
	{
		new RewardData(new TimeSpan(7, 0, 0), /* to */ new TimeSpan(18, 59, 59), "coins", 300),	// Morning 	  7am-6:59pm local time.
		new RewardData(new TimeSpan(19, 0, 0), /* to */ new TimeSpan(6, 59, 59), "coins", 300),	// Evening 	  7pm-6:59am local time.
	};

	public void ShowDialog(string rewardId, int quantity, TimeSpan timeLeftToNextReward, Action onDoneCallback) {
		dialog.Show(rewardId, quantity, timeLeftToNextReward, onDoneCallback) ;
	}

	public bool HasDailyReward(bool isNewPlayer, out string rewardId, out int quantity) {
		bool hasReward = false;
		rewardId = string.Empty;
		quantity = 0;

		DateTime currentTime = DateTime.Now;
		// When no time is stored, or it fails to parse, the value is DateTime.MinValue. Its time
		// of day 00:00 falls in the evening window, so a first-time player qualifies.
		DateTime lastRewardTime = LastRewardTime;
		
		Log("lastRewardTime: " + lastRewardTime);

		int currentTimeZonelIndex;
		int lastRewardTimeZoneIndex;
		DateTime nextElligibleTime;

		// A stored time later than the current clock gives no reward. This covers clocks moved
		// backwards.
		if (lastRewardTime < currentTime) {
			if (IsWithinRewardTimeZone(currentTime, out currentTimeZonelIndex)) {
				Log("currentTimeZone: " + currentTimeZonelIndex);

				if (IsWithinRewardTimeZone(lastRewardTime, out lastRewardTimeZoneIndex)) {
					Log("lastRewardTimeZone: " + lastRewardTimeZoneIndex);

					// We have to use lastRewardTime because native client's time can be changed to any time zone (e.g. USA time)
					nextElligibleTime = GetNextElligibleRewardTime(lastRewardTime);
					Log("nextElligibleTime: " + nextElligibleTime);

					// A different window than last time is enough to qualify. In the same window
					// the player must wait until its next start, e.g. a gift at 08:00 waits until
					// 19:00.
					if (lastRewardTimeZoneIndex != currentTimeZonelIndex || currentTime >= nextElligibleTime) {
						// Elligible for reward
						Log("Elligible for daily reward!");
						hasReward = true;
						rewardId = rewardDataTable[currentTimeZonelIndex].RewardId;
						// New players get 1000 coins instead of the table quantity.
						quantity = isNewPlayer ? 1000 : rewardDataTable[currentTimeZonelIndex].RewardQuantity;
					}
					else {
						Log("Reward already collected for this timezone!");
					}
				}
				else {
					Log("Impossibru! Check logic...");
				}
			}
			else {
				Log("Current time not elligible for reward...");
			}
		}
		else {
			Log("Time desynced!");
		}
			
		return hasReward;
	}

	/// <summary>
	/// On success zoneIndex is the matching row. When nothing matches it stays at the last index,
	/// not -1.
	/// </summary>
	private bool IsWithinRewardTimeZone(DateTime time, out int zoneIndex) {
		TimeSpan timeOfDay = time.TimeOfDay;
		
		bool result = false;
		zoneIndex = -1;
		for (int i = 0; i < rewardDataTable.Count; i++) {
			RewardData data = rewardDataTable[i];

			zoneIndex = i;
			// Windows are inclusive at both ends. The whole final second 18:59:59 to 19:00 falls
			// in neither window.
			if (data.Start < data.End) {
				if (timeOfDay >= data.Start && timeOfDay <= data.End) {
					result = true;
					break;
				}
			}
			else {
				if (timeOfDay <= data.End || timeOfDay >= data.Start) {
					result = true;
					break;
				}
			}
		}

		return result;
	}

	private DateTime LastRewardTime {
		get {
			DateTime result = DateTime.MinValue;
			string value = Singleton<GameDataManager>.Instance.GameProgress.LastDailyRewardTime;
			if (!string.IsNullOrEmpty(value) && 
			    !DateTime.TryParseExact(value, TIME_FORMAT, null, DateTimeStyles.None, out result)) {
				result = DateTime.MinValue;
			}
			return result;
		}
	}

	private void Log(string message) {
		if(!verboseMode)
			return;
		Debug.Log("[DailyRewardManager] " + message);
	}

	public TimeSpan TimeLeftToNextReward {
		get {
			// Time to the nearest window start. A time exactly at a start gives zero instead of a
			// full day.
			TimeSpan timeOfDay = DateTime.Now.TimeOfDay;

			TimeSpan timeLeft = TimeSpan.MaxValue;
			int nearestDataIndex = -1;
			for (int i = 0; i < rewardDataTable.Count; i++) {
				RewardData data = rewardDataTable[i];
				TimeSpan adjustedStart = data.Start;

				// If current time is later than the target reward start time, add 1 day;
				if (timeOfDay > data.Start) {
					adjustedStart = adjustedStart.Add(TimeSpan.FromDays(1));
				}

				// Calculate the time difference from now to the target reward start time
				TimeSpan diff = adjustedStart - timeOfDay;

				// Find the smallest time difference and get the reward data for this
				if (diff < timeLeft) {
					timeLeft = diff;
					nearestDataIndex = i;
				}
			}

			return (nearestDataIndex >= 0 ? timeLeft : TimeSpan.MaxValue);
		}
	}

	public void ProvisionReward(string rewardId, int quantity) {
		// Add reward
		if (rewardId == "coins") {
			Singleton<RewardSystem>.Instance.AddCoins(quantity);
		}

		// Update last reward time
		Singleton<GameDataManager>.Instance.GameProgress.LastDailyRewardTime = DateTime.Now.ToString(TIME_FORMAT);

		// Save to disk
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);

		// Log to stats
		StatisticsManager.Instance.LogDailyRewardCollectedEvent();
	}

	/// <summary>
	/// Gets the time of the day, because lastRewardTime could be datetime of a random timezone.
	/// </summary>
	/// <param name="lastRewardTime">Last reward time.</param>
	/// <returns>DateTime of the next elligible reward.</returns>
	private DateTime GetNextElligibleRewardTime(DateTime lastRewardTime) {
		TimeSpan timeOfDay = lastRewardTime.TimeOfDay;
		
		TimeSpan timeLeft = TimeSpan.MaxValue;
		int nearestDataIndex = -1;
		for (int i = 0; i < rewardDataTable.Count; i++) {
			RewardData data = rewardDataTable[i];
			TimeSpan adjustedStart = data.Start;
			
			// If current time is at or later than the target reward start time, add 1 day;
			if (timeOfDay >= data.Start) {
				adjustedStart = adjustedStart.Add(TimeSpan.FromDays(1));
			}
			
			// Calculate the time difference from now to the target reward start time
			TimeSpan diff = adjustedStart - timeOfDay;
			
			// Find the smallest time difference and get the reward data for this
			if (diff < timeLeft) {
				timeLeft = diff;
				nearestDataIndex = i;
			}
		}
		
		// Example: a reward at 20:30 gives a diff of 10.5 h to 07:00, so the next eligible time is
		// 07:00 the next day.
		return lastRewardTime.Add(timeLeft);
	}

	private void Awake() {
		dialog.Init();
	}

}
