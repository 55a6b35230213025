/*
 * Keeps the custom team settings in GameDataManager's GameProgress and builds a TeamData from
 * them. Awake loads the character, effect and item databases and caches GameProgress, and the
 * other members rely on that having run first. Each mutating method writes GameProgress, clears
 * the cached teamData so the next Team read rebuilds it from the new values, and saves
 * GAME_PROGRESS at once.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class TeamCustomizeManager : MonoBehaviour
{

	[SerializeField] private DatabaseManager databaseManager;

	private ItemDatabase itemDatabase;
	private GameProgress gameProgress;
	/// <summary>
	/// Built lazily by SetTeamData on the first Team read, and set back to null by every method
	/// that changes team settings.
	/// </summary>
	private TeamData teamData;
	private EffectPackages ballEffect;

	void Awake()
	{
		databaseManager.LoadDatabase(DatabaseType.CustomizeCharacterDatabase);
		databaseManager.LoadDatabase(DatabaseType.EffectDatabase);
		databaseManager.LoadDatabase(DatabaseType.ItemDatabase);

		gameProgress = Singleton<GameDataManager>.Instance.GameProgress;
	}

	#region Property
	//DatabaseManager
	public CharacterDatabase CustomizeCharacterDatabase { get { return databaseManager.CustomizeCharacterDatabase; } }
	public FlagDatabase FlagDatabase { get { return databaseManager.CustomizeFlagDatabase; } }

	//Team
	public TeamData Team { get { if(teamData==null) SetTeamData(); return teamData; } }
	/// <summary>
	/// Each read goes through GetBallEffect, which can re-equip the default effect and save.
	/// </summary>
	public EffectPackages BallEffect { get { return GetBallEffect(); } }
	public ItemData BallEffectItem { get { return databaseManager.ItemDatabase.GetItem(ItemType.EffectItem, BallEffect.ID); } }
	/// <summary>
	/// Reads only row 0, the first member; the setters shown write the same values into every row.
	/// </summary>
	public int[] TeamStats{ get { return new int[] { gameProgress.CustomizeTeamStats[0,StatType.STRENGTH], gameProgress.CustomizeTeamStats[0,StatType.AGILITY], gameProgress.CustomizeTeamStats[0,StatType.INTELELLIGENT] }; } }
	public int RemainingSkillPoints { get { return gameProgress.SkillPoints; } }
	#endregion

	#region Team
	/// <summary>
	/// Members are stored in slot order tekong, feeder, striker at indices 0 to 2.
	/// </summary>
	public void CreateNewTeam(string tekongID, string feederID, string strikerID, string flagID)
	{
		teamData = null;
		gameProgress.CustomizeTeamMembers[0] = tekongID;
		gameProgress.CustomizeTeamMembers[1] = feederID;
		gameProgress.CustomizeTeamMembers[2] = strikerID;
		gameProgress.CustomizeTeamCountry = flagID;

		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}

	public void SetTeamStats(int strength, int agility,int intelelligent)
	{
		teamData = null;

		// All three members receive the same stats.
		for(int i=0; i<3; i++)
		{
			gameProgress.CustomizeTeamStats [i,StatType.STRENGTH] = strength;
			gameProgress.CustomizeTeamStats [i,StatType.AGILITY] = agility;
			gameProgress.CustomizeTeamStats [i,StatType.INTELELLIGENT] = intelelligent;
		}

		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}

	public void EquipBallEffect(string ballEffectID)
	{
		teamData = null;
		gameProgress.CustomizeBallEffect = ballEffectID;
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}

	public void SetRemainingSkillPoints(int skillPoints)
	{
		// Clamped to 0..999, so -5 is stored as 0 and 1200 as 999.
		skillPoints = Mathf.Clamp(skillPoints, 0, 999);
		gameProgress.SkillPoints = skillPoints;
		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}

	public void ResetCustomization()
	{
		teamData = null;
		gameProgress.CustomizeTeamMembers = new string[] { string.Empty, string.Empty, string.Empty };
		gameProgress.CustomizeTeamStats = new int[,] { { 50, 50, 50 }, { 50, 50, 50 }, { 50, 50, 50 } };
		gameProgress.CustomizeTeamCountry = "F1";
		gameProgress.CustomizeBallEffect = "E1";
		gameProgress.SkillPoints = 0;

		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}

	public void NextGameResetCustomization()
	{
		teamData = null;

		// Points spent above 50 are refunded using row 0. Stats of 60, 55 and 50 give 10 + 5 + 0 =
		// 15 points, and a stat below 50 subtracts from the total.
		int _defaultStatsValue = 50;
		int _totalSkillPoints = 0;

		for (int i = 0; i < 3; i++)
		{
			_totalSkillPoints += (gameProgress.CustomizeTeamStats [0, i] - _defaultStatsValue);
		}

		gameProgress.SkillPoints += _totalSkillPoints;;

		gameProgress.CustomizeTeamStats = new int[,] { { _defaultStatsValue, _defaultStatsValue, _defaultStatsValue }, { _defaultStatsValue, _defaultStatsValue, _defaultStatsValue }, { _defaultStatsValue, _defaultStatsValue, _defaultStatsValue } };

		Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);
	}
		
	private void SetTeamData()
	{
		FlagData flagData = FlagDatabase.GetFlagData( gameProgress.CustomizeTeamCountry );
		// Team name, short name and flag ID come from the stored country's flag, and the member
		// IDs are copied into a new array.
		teamData = new TeamData ( "CUS",flagData.FlagName, flagData.FlagShortName, flagData.FlagID, new string[]{ gameProgress.CustomizeTeamMembers[0], gameProgress.CustomizeTeamMembers[1], gameProgress.CustomizeTeamMembers[2] }, Singleton<GameDataManager>.Instance.GameProgress.CustomizeBallEffect, true, 1f);
		teamData.SetCharactersData( CustomizeCharacterDatabase.GetCharactersData(gameProgress.CustomizeTeamMembers[0], gameProgress.CustomizeTeamMembers[1], gameProgress.CustomizeTeamMembers[2]) );

		// Each member gets its own stats row plus the flag's jersey and shoe materials.
		for (int i = 0; i < 3; i++)
		{
			teamData.CharactersData [i].SetCharacterStas (gameProgress.CustomizeTeamStats [i, StatType.STRENGTH], gameProgress.CustomizeTeamStats [i, StatType.AGILITY], gameProgress.CustomizeTeamStats [i, StatType.INTELELLIGENT]);
			teamData.CharactersData [i].SetJerseyMaterial (flagData);
			teamData.CharactersData [i].SetShoeMaterial (flagData);
		}

		teamData.SetTeamFlagData (flagData);
	}

	private EffectPackages GetBallEffect()
	{
		ItemData ballEffectItem = databaseManager.ItemDatabase.GetItem(ItemType.EffectItem, gameProgress.CustomizeBallEffect);

		EffectPackages ballEffect;
		// An effect is kept only while it is unlocked or on try-out. Otherwise E1 is equipped,
		// which also clears teamData and saves, and the E1 package is returned.
		if(ballEffectItem.Unlock||ballEffectItem.OnTryOut)
		{
			ballEffect = databaseManager.EffectDatabase.GetPackage(gameProgress.CustomizeBallEffect);
		}
		else
		{
			EquipBallEffect("E1");
			ballEffect = databaseManager.EffectDatabase.GetPackage("E1");
		}

		return ballEffect;
	}
	#endregion
}
