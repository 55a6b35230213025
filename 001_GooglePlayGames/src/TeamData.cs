/*
 * Holds one team's fixed definition plus data that is attached later: the three characters and the
 * flag are set from outside, and the preview sprite is loaded from Resources on first access. The
 * character roles read fixed slots of the characters array, so SetCharactersData must be given at
 * least three entries before Tekong, Feeder or Striker is read.
 */
using System;
using UnityEngine;

public class TeamData {

	private string teamID;
	private string teamName;
	private string teamShortName;
	private string teamFlagID;
	private string[] charactersID;
	private bool isUnlockDefault;
	private float probability;
	private string effectID;

	private CharacterData[] charactersData;
	private FlagData teamFlag;
	private Sprite teamPreview;
	private Sprite teamOverlay;

	/// <summary>
	/// Resource folder prefixes with the team name appended, so "Philippines" loads
	/// "UI/Team/Philippines".
	/// </summary>
	private string teamPreviewPath = "UI/Team/";
	private string teamOverlayPath = "UI/Overlay/";

	private int unlockLevel;

	public TeamData(string teamID, string teamName, string teamShortName, string teamFlagID, string[] charactersID, string effectID, bool unlockDefault, float probability) {
		SetTeamData (teamID, teamName, teamShortName, teamFlagID, charactersID, effectID, unlockDefault, probability);
	}

	public string TeamID {
		get { return teamID; }
	}

	public string TeamName {
		get { return teamName; }
	}

	public string TeamShortName {
		get { return teamShortName; }
	}

	public string TeamFlagID {
		get { return teamFlagID; }
	}

	public FlagData TeamFlag {
		get { return teamFlag; }
	}

	public string[] CharactersID {
		get { return charactersID; }
	}

	/// <summary>
	/// Logs an error when no characters have been set, but still returns null.
	/// </summary>
	public CharacterData[] CharactersData {
		get {
			if (charactersData == null)
				Debug.LogError ("TeamData: Character's data is null");
			return charactersData;
		}
	}

	/// <summary>
	/// Slot 0 of the array given to SetCharactersData; a null entry is logged and then returned.
	/// </summary>
	public CharacterData Tekong {
		get {
			if (charactersData[0] == null)
				Debug.LogError ("TeamData: Tekong data is null");
			return charactersData[0];
		}
	}

	public CharacterData Feeder {
		get {
			if (charactersData[1] == null)
				Debug.LogError ("TeamData: Feeder data is null");
			return charactersData[1];
		}
	}

	public CharacterData Striker {
		get {
			if (charactersData[2] == null)
				Debug.LogError ("TeamData: Striker data is null");
			return charactersData[2];
		}
	}

	public string EffectID {
		get { return effectID; }
	}

	public bool UnlockDefault {
		get { return isUnlockDefault; }
	}

	public float Probability {
		get { return probability; }
	}

	/// <summary>
	/// The sprite is cached only after a successful load, so a failed load is retried on every
	/// read. A missing sprite logs a warning when unlockLevel is positive and an error otherwise.
	/// </summary>
	public Sprite TeamPreview {
		get {
			if (teamPreview == null)
				teamPreview = Resources.Load<Sprite>(teamPreviewPath + teamName);
			
			if (teamPreview == null) {
				if (unlockLevel > 0)
					Debug.LogWarning("Team Data: Currently there no available preview yet: " + teamName);
				else
					Debug.LogError("Team Data: Failed to load TeamPreview Sprite: " + teamName);
			}
			return teamPreview; 
		}
	}

	[Obsolete("Not use anymore, Will remove at v1.0 release build)")]
	public int UnlockLevel {
		get { return unlockLevel; }
	}

	[Obsolete("Not use anymore, Will remove at v1.0 release build)")]
	public Sprite TeamOverlay {
		get {
			if(teamOverlay == null)
				teamOverlay = Resources.Load<Sprite>(teamOverlayPath + "default");

			if (teamOverlay == null)
				Debug.LogError("Team Data: Failed to load TeamOverlay Sprite: " + teamName);

			return teamOverlay;
		}
	}

	/// <summary>
	/// Stores the arguments as given; the characters array is kept by reference, not copied.
	/// </summary>
	public void SetTeamData(string teamID, string teamName, string teamShortName, string teamFlagID, string[] charactersID, string effectID, bool unlockDefault, float probability) {
		this.teamID = teamID;
		this.teamName = teamName;
		this.teamShortName = teamShortName;
		this.teamFlagID = teamFlagID;
		this.charactersID = charactersID;
		this.effectID = effectID;
		this.isUnlockDefault = unlockDefault;
		this.probability = probability;
	}

	public void SetCharactersData(CharacterData[] charactersData) {
		this.charactersData = charactersData;
	}

	public void SetTeamFlagData(FlagData flag) {
		teamFlag = flag;
	}
}
