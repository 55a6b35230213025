/*
 * Loads the story level list from a JSON resource and keeps each level's rating, packing it into
 * GameProgress.StoryProgress as one int per level. Each stored int uses bits 0–2 for the last
 * committed ("old") rating and bits 3–5 for the current one, and rating r sets bit r−1 of its
 * group. Init decodes those ints into lastInvalidatedProgress and currentProgress. IncrementRating
 * raises the current half and InvalidateCurrentProgress copies current into old, saving after each
 * change. The static Rating helpers convert between these bits and readable ratings.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Util;
using Boomlagoon.JSON;

/// <summary>
/// A plain level record; its defaults also serve as the placeholder that GetLevelData returns for
/// out-of-range ids.
/// </summary>
public class LevelData {
	// instance variables

	public string name = string.Empty;
	public LevelType type = LevelType.Story;
	public string description = string.Empty;
	public int id = 0;
	public int localId = 0;
	public bool isLast;
	public int cost = 0;
	public TeamData teamData;
	public StadiumData stadiumData;
	public int base_reward = 0;
	public int extra_reward = 0;
	public int skill_reward = 0;
}

public class PlayerProgressModel : MonoBehaviour {
	// class variables

	const bool isVerbose = false;
	const string levelDataPath = "Data/Gameplay/LevelsData";
	const string configPrefKey = "PlayerProgressSlot";

	/// <summary>
	/// RatingToBitArray(bool, int) accepts ratings only up to 3, the width of each bit group.
	/// </summary>
	public const int MaxRating = 3;

	// instance variables

	private LevelData[] levels;
	private int lastUnlockedLevelId;
	private int currentPlayHeadId;
	private int[] lastInvalidatedProgress;
	private int[] currentProgress;

	// instance properties

	public int LastUnlockedLevelId {
		get {
			return lastUnlockedLevelId;
		}

		// Setting this saves GameProgress immediately; Init assigns the field directly to skip
		// that save.
		set {
			lastUnlockedLevelId = value; 

			Singleton<GameDataManager>.Instance.GameProgress.LastUnlockedEvent = lastUnlockedLevelId;
			Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
		}
	}

	public int CurrentPlayHeadId {
		get {
			return currentPlayHeadId;
		}

		private set {
			currentPlayHeadId = value; 
			Log ("setting currentPlayHeadId: " + value);

			Singleton<GameDataManager>.Instance.GameProgress.CurrentStayEvent = currentPlayHeadId;
			Singleton<GameDataManager>.Instance.Save (GameDataType.GAME_PROGRESS);
		}
	}

	// class methods

	public static int RatingToReadable(bool isCurrent, int sum) {
		int readable = 0;
		var sqBit = new BitArray( BitConverter.GetBytes( sum ) );
		sqBit.Length = 6;

		// Picks a group (bits 3–5 for current, 0–2 for old) and returns 1 plus the offset of its
		// highest set bit, or 0 if none is set. Example: sum 34 (binary 100010) gives old 2 from
		// bit 1 and current 3 from bit 5. Values are merged by OR, so earlier bits may stay set,
		// and the highest one wins.
		var i = isCurrent ? 3 : 0;
		var lastIndex = i - 1;
		for (var j = i; j < i + 3; j++) {
			if (sqBit [j]) {
				lastIndex = j;
			}
		}

		return lastIndex - i + 1;
	}

	public static int RatingToRaw(BitArray bitsArr) {
		return BitConverter.ToInt32 ( bitsArr.ToByteArray(), 0);
	}

	public static BitArray RatingToBitArray(bool isCurrent, int rating) {
		var bitsArr = new BitArray ( 6 );
		if (rating > 0) {
			var start_index = isCurrent ? 3 : 0;
			// The result is one-hot: current rating 2 sets bit 4, old rating 2 sets bit 1, and
			// rating 0 leaves all six bits clear.
			bitsArr[start_index + rating - 1] = true;
		}
		return bitsArr;
	}

	public static BitArray RatingToBitArray(int sum) {
		var bitsArr = new BitArray( System.BitConverter.GetBytes( sum ) );
		// Keeps only the low six bits, which hold the two rating groups.
		bitsArr.Length = 6;

		return bitsArr;
	}

	public static BitArray RatingUnion(params BitArray[] arr) {
		// BitArray.Or changes the array it is called on, so the first argument is modified and
		// returned. At least one array is required, and all must have equal length. Index 0 ORs
		// the first array with itself, which changes nothing.
		var bitsArr = arr[0];

		for (var i = 0; i < arr.Length; i++) {
			bitsArr = bitsArr.Or ( arr[i] );
		}

		return bitsArr;
	}

	// instance methods

	public void Init(TeamDatabase teamDatabase, StadiumDatabase stadiumDatabase) {
		var tdata = Resources.Load<TextAsset> (levelDataPath);
		var json = JSONObject.Parse (tdata.text);
		var levels_data = json.GetArray ("levels_data");

		levels = new LevelData[levels_data.Length];

		var localCount = new Dictionary<LevelType, int> ();
		localCount [LevelType.Story] = 0;
		localCount [LevelType.Game] = 0;

		for (var i = 0; i < levels_data.Length; i++) {
			var json_obj = levels_data [i].Obj;
			var id = i;
			// "story" maps to enum value 1, and every other type string maps to 0.
			var type = (LevelType)(json_obj.GetString ("type") == "story" ? 1 : 0);
			// localId numbers levels per type from 1, in file order.
			var localId = ++localCount [type];
			var name = json_obj.GetString ("name");
			var description = json_obj.GetString ("description");
			var cost = (int)json_obj.GetNumber ("cost");

			var teamId = json_obj.GetString ("teamID");
			var stadiumId = json_obj.GetString ("stadiumID");

			TeamData teamData = null;
			StadiumData stadiumData = null;

			if (type == LevelType.Game) {
				// Unknown team or stadium ids fall back to T1 and S1; story levels keep a null
				// team and stadium.
				teamData = teamDatabase.GetTeamData (teamId) ?? teamDatabase.GetTeamData("T1");
				stadiumData = stadiumDatabase.GetStadiumData (stadiumId) ?? stadiumDatabase.GetStadiumData("S1");
			}

			var base_reward = (int)json_obj.GetNumber ("base_reward");
			var extra_reward = (int)json_obj.GetNumber ("extra_reward");
			var skill_reward = (int)json_obj.GetNumber ("skill_reward");

			levels [id] = new LevelData {
				id = id,
				localId = localId,
				name = name,
				type = type,
				isLast = i == levels_data.Length - 1,
				description = description,
				cost = cost,
				teamData = teamData,
				stadiumData = stadiumData,
				base_reward = base_reward,
				extra_reward = extra_reward,
				skill_reward = skill_reward
			};
		}

		var progress = Singleton<GameDataManager>.Instance.GameProgress;

		lastInvalidatedProgress = new int[levels.Length];
		currentProgress = new int[levels.Length];

		// Pads saved progress with zero entries for levels beyond what was stored.
		for (var i = progress.StoryProgress.Count; i < levels.Length; i++) {
			progress.StoryProgress.Add (0);
		}

		for (var i = 0; i < progress.StoryProgress.Count; i++) {
			var sum = progress.StoryProgress [i];
			int old;
			int current;

			GetRating (out old, out current, sum);

			Log ("rating=sum: " + sum + ", old: " + old + ", current:" + current);

			lastInvalidatedProgress [i] = old;
			currentProgress [i] = current;
		}

		// Fires when the final level has a current rating but no committed one, which marks story
		// mode as cleared.
		if (lastInvalidatedProgress[levels.Length-1] <= 0 && currentProgress[levels.Length-1] > 0) {
			progress.ClearStoryMode = true;
			progress.ClearStoryModeCount++;
			Singleton<AchievementSystem>.Instance.StoryModeUnlock (progress.ClearStoryModeCount);
			Log("GAME CLEARED!");
		}

		// The fields are set directly so the property setters do not save; a single save follows.
		lastUnlockedLevelId = progress.LastUnlockedEvent;
		currentPlayHeadId = progress.CurrentStayEvent;
		Log("init currentPlayHeadId : "+currentPlayHeadId);
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}

	public void IncrementPlayHead() {
		Log ("IncrementPlayHead : " + currentPlayHeadId);
		// Assigns through the property so the advanced play head is stored and saved.
		CurrentPlayHeadId = currentPlayHeadId += 1;
	}

	public int FirstLevel(LevelType type) {
		// Returns 0 when no level has the type, since NextNearestLevelId falls back to its input.
		return levels [0].type == type ? 0 : NextNearestLevelId (0, type);
	}

	public int FarthestUnlockedLevel(LevelType type) {
		var result = FirstLevel(type);

		// Each rated level of the type moves the result forward. The first unrated level of the
		// type is the next playable one and ends the scan, while unrated levels of the other type
		// are skipped. Example: game levels 1, 3 and 5 rated 2, 0 and 0 give 3. If every level of
		// the type is rated, the last one is returned.
		for (int i = 0; i < levels.Length; i++) {
			if (currentProgress [i] == 0) {
				if (type == levels [i].type) {
					result = i;
					break;
				}
			} else {
				if (type == levels [i].type) {
					result = i;
				}
			}
		}

		return result;
	}

	public int NextNearestLevelId(int id, LevelType type) {
		for (int i = id + 1; i < levels.Length; i++) {
			if (levels[i].type == type) {
				return i;
			}
		}

		return id;
	}

	public void IncrementRating(int id) {
		Log ("IncrementRating: " + id);

		// Ids past the end are ignored. The new current-rating bit is ORed into the stored int,
		// leaving the old group untouched.
		if (id < levels.Length) {
			currentProgress [id]++;

			var dataL = Singleton<GameDataManager>.Instance.GameProgress.StoryProgress;

			var dataBit = RatingToBitArray (dataL [id]);
			var ratingBit = RatingToBitArray (true, currentProgress [id]);
			dataL [id] = RatingToRaw (RatingUnion (dataBit, ratingBit));

			Singleton<GameDataManager>.Instance.Save (GameDataType.GAME_PROGRESS);
		}
	}

	public LevelData GetLevelData(int id) {
		// Out-of-range ids get a blank LevelData, whose type is Story.
		return id < levels.Length ? levels [id] : new LevelData ();
	}

	public int GetCurrentLevelRating(int id) {
		return currentProgress.Length > id ? currentProgress [id] : 0;
	}

	public int GetPreviousLevelRating(int id) {
		return lastInvalidatedProgress.Length > id ? lastInvalidatedProgress [id] : 0;
	}

	public List<int> GetProgressDifference() {
		var result = new List<int> ();

		for (var i = 0; i < currentProgress.Length; i++) {
			// Collects ids whose rating rose since the last commit; the list is empty right after
			// InvalidateCurrentProgress.
			if (lastInvalidatedProgress [i] < currentProgress [i]) {
				result.Add (i);
			}
		}

		return result;
	}

	public void InvalidateCurrentProgress() {
		var dataL = Singleton<GameDataManager>.Instance.GameProgress.StoryProgress;

		for (var i = 0; i < currentProgress.Length; i++) {
			// Commits each current rating as the previous one and writes both groups into the
			// stored int.
			lastInvalidatedProgress [i] = currentProgress [i];

			Log ("id : " + i + ", sum:" + dataL[i]);

			var sumBit = RatingToBitArray (dataL [i]);
			var curRatingBit = RatingToBitArray (true, currentProgress[i]);
			var oldRatingBit = RatingToBitArray (false, lastInvalidatedProgress[i]);

			dataL[i] = RatingToRaw (RatingUnion (sumBit, curRatingBit, oldRatingBit));
		}

		Singleton<GameDataManager>.Instance.Save (GameDataType.GAME_PROGRESS);
	}

	void GetRating(out int old, out int current, int sum) {
		old = 0;
		current = 0;

		// A zero or negative stored value decodes as no ratings.
		if (sum > 0) {
			old = RatingToReadable (false, sum);
			current = RatingToReadable (true, sum);
		}
	}

	void Log(object obj) {
		if (isVerbose) {
			Debug.Log (obj);
		}
	}

	[Serializable]
	class ProgressData : SerializeDictionary<int, int> {
		/// <summary>
		/// Missing keys read as 0, and writing to a missing key adds it first.
		/// </summary>
		public new int this[int key] {
			get { 
				if (!this.ContainsKey (key)) {
					return 0;
				}

				return data [key];
			}
			set {
				if (!this.ContainsKey (key)) {
					this.Add (key, 0);
				}

				data [key] = value;
			}
		}
	}
}
