/*
 * Defines a fixed in-memory table of eighteen teams, seventeen national ones plus one special
 * team, with an ID list that fixes their order. Init stores the character and flag databases and
 * then loads the table, so it must run before any lookup. A lookup returns the stored TeamData
 * after filling in its three characters and its flag from those databases. Each team's character
 * and flag IDs must therefore match entries in those databases.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamDatabase : MonoBehaviour, IDatabase {

	private List<string> teamIDList;
	private Dictionary<string, TeamData> teamList;

	/// <summary>
	/// Set only by Init; GetTeamData dereferences both, so a lookup made before Init throws.
	/// </summary>
	private CharacterDatabase characterDatabase;
	private FlagDatabase flagDatabase;

	public void Init(CharacterDatabase characterDatabase, FlagDatabase flagDatabase) {
		this.characterDatabase = characterDatabase;
		this.flagDatabase = flagDatabase;

		LoadDatabase();
	}

	/// <summary>
	/// Rebuilds both collections from scratch and replaces every TeamData instance, so data
	/// attached by earlier lookups is not carried over.
	/// </summary>
	public void LoadDatabase() {
		teamIDList = new List<string>();
		// This order is the order callers get from GetTeamIDList, with the special team "ST1"
		// last.
		teamIDList.Add("T1");
		teamIDList.Add("T2");
		teamIDList.Add("T3");
		teamIDList.Add("T4");
		teamIDList.Add("T5");
		teamIDList.Add("T6");
		teamIDList.Add("T7");
		teamIDList.Add("T8");
		teamIDList.Add("T9");
		teamIDList.Add("T10");
		teamIDList.Add("T11");
		teamIDList.Add("T12");
		teamIDList.Add("T13");
		teamIDList.Add("T14");
		teamIDList.Add("T15");
		teamIDList.Add("T16");
		teamIDList.Add("T17");
		teamIDList.Add("ST1");

		// Dictionary.Add throws on a repeated key, so each team ID may appear only once. Effect
		// IDs are not keys and can be shared, e.g. "E6" is used by both Singapore and Belgium.
		teamList = new Dictionary<string, TeamData>();
		// Only T1 and T2 have unlockDefault set to true, and every team has probability 0.3f.
		teamList.Add("T1", new TeamData(teamID: "T1", teamName: "Philippines", teamShortName: "PHI", teamFlagID: "F1", charactersID: new string[]{"PHL1", "PHL2", "PHL3"}, effectID: "E8", unlockDefault: true, probability: 0.3f));
		teamList.Add("T2", new TeamData(teamID: "T2", teamName: "Indonesia", teamShortName: "INA", teamFlagID: "F2", charactersID: new string[]{"IDN1", "IDN2", "IDN3"}, effectID: "E9", unlockDefault: true, probability: 0.3f));
		teamList.Add("T3", new TeamData(teamID: "T3", teamName: "Malaysia", teamShortName: "MAS", teamFlagID: "F3", charactersID: new string[]{"MYS1", "MYS2", "MYS3"}, effectID: "E4", unlockDefault: false, probability: 0.3f));
		teamList.Add("T4", new TeamData(teamID: "T4", teamName: "Thailand", teamShortName: "THA", teamFlagID: "F4", charactersID: new string[]{"THA1", "THA2", "THA3"}, effectID: "E12", unlockDefault: false, probability: 0.3f));
		teamList.Add("T5", new TeamData(teamID: "T5", teamName: "South Korea", teamShortName: "KOR", teamFlagID: "F5", charactersID: new string[]{"KOR1", "KOR2", "KOR3"}, effectID: "E10", unlockDefault: false, probability: 0.3f));
		teamList.Add("T6", new TeamData(teamID: "T6", teamName: "Vietnam", teamShortName: "VIE", teamFlagID: "F6", charactersID: new string[]{"VNM1", "VNM2", "VNM3"}, effectID: "E5", unlockDefault: false, probability: 0.3f));
		teamList.Add("T7", new TeamData(teamID: "T7", teamName: "Japan", teamShortName: "JPN", teamFlagID: "F7", charactersID: new string[]{"JPN1", "JPN2", "JPN3"}, effectID: "E2", unlockDefault: false, probability: 0.3f));
		teamList.Add("T8", new TeamData(teamID: "T8", teamName: "Myanmar", teamShortName: "MYA", teamFlagID: "F8", charactersID: new string[]{"MMR1", "MMR2", "MMR3"}, effectID: "E11", unlockDefault: false, probability: 0.3f));
		teamList.Add("T9", new TeamData(teamID: "T9", teamName: "Singapore", teamShortName: "SIN", teamFlagID: "F9", charactersID: new string[]{"SGP1", "SGP2", "SGP3"}, effectID: "E6", unlockDefault: false, probability: 0.3f));
		teamList.Add("T10", new TeamData(teamID: "T10", teamName: "Australia", teamShortName: "AUS", teamFlagID: "F10", charactersID: new string[]{"AUS1", "AUS2", "AUS3"}, effectID: "E3", unlockDefault: false, probability: 0.3f));
		teamList.Add("T11", new TeamData(teamID: "T11", teamName: "New Zealand", teamShortName: "NZL", teamFlagID: "F11", charactersID: new string[]{"NZL1", "NZL2", "NZL3"}, effectID: "E7", unlockDefault: false, probability: 0.3f));
		teamList.Add("T12", new TeamData(teamID: "T12", teamName: "Belgium", teamShortName: "BEL", teamFlagID: "F12", charactersID: new string[]{"BEL1", "BEL2", "BEL3"}, effectID: "E6", unlockDefault: false, probability: 0.3f));
		teamList.Add("T13", new TeamData(teamID: "T13", teamName: "France", teamShortName: "FRA", teamFlagID: "F13", charactersID: new string[]{"FRA1", "FRA2", "FRA3"}, effectID: "E3", unlockDefault: false, probability: 0.3f));
		teamList.Add("T14", new TeamData(teamID: "T14", teamName: "Italy", teamShortName: "ITA", teamFlagID: "F14", charactersID: new string[]{"ITA1", "ITA2", "ITA3"}, effectID: "E2", unlockDefault: false, probability: 0.3f));
		teamList.Add("T15", new TeamData(teamID: "T15", teamName: "China", teamShortName: "CHN", teamFlagID: "F15", charactersID: new string[]{"CHN1", "CHN2", "CHN3"}, effectID: "E11", unlockDefault: false, probability: 0.3f));
		teamList.Add("T16", new TeamData(teamID: "T16", teamName: "Brazil", teamShortName: "BRA", teamFlagID: "F16", charactersID: new string[]{"BRA1", "BRA2", "BRA3"}, effectID: "E7", unlockDefault: false, probability: 0.3f));
		teamList.Add("T17", new TeamData(teamID: "T17", teamName: "U.S.A", teamShortName: "USA", teamFlagID: "F17", charactersID: new string[]{"USA1", "USA2", "USA3"}, effectID: "E9", unlockDefault: false, probability: 0.3f));
		// The special team uses flag "SF1" and character IDs outside the national sets.
		teamList.Add("ST1", new TeamData(teamID: "ST1", teamName: "Special Team", teamShortName: "SPT", teamFlagID: "SF1", charactersID: new string[]{"SPT1", "SPT2", "SPT3"}, effectID: "E4", unlockDefault: false, probability: 0.3f));
	}

	/// <summary>
	/// Returns the database's own list, not a copy.
	/// </summary>
	public List<string> GetTeamIDList() {
		return teamIDList;
	}

	/// <summary>
	/// An unknown ID logs an error and returns null; a null ID makes ContainsKey throw
	/// ArgumentNullException.
	/// </summary>
	public TeamData GetTeamData(string teamID) {
		TeamData data = null;
		if (!teamList.ContainsKey(teamID)) {
			Debug.LogError("TeamDatabase: " + teamID + " id not found in the database");
			return data;
		}

		data = teamList[teamID];
		// Exactly the first three character IDs are used, so each team needs at least three, e.g.
		// "T3" resolves MYS1, MYS2 and MYS3 plus flag "F3". These setters run on every call and
		// overwrite the data on the shared instance.
		data.SetCharactersData(characterDatabase.GetCharactersData(data.CharactersID[0], data.CharactersID[1], data.CharactersID[2]));
		data.SetTeamFlagData(flagDatabase.GetFlagData(data.TeamFlagID));

		return data;
	}

}
