/*
 * Builds a fixed in-memory table of six stadiums keyed by ID, plus a separate list that keeps
 * their order. Init must run first, because it stores the flag database and loads the table. Each
 * lookup attaches the stadium's flag from that database before returning the stadium.
 */
using System.Collections.Generic;
using UnityEngine;

public class StadiumDatabase : MonoBehaviour, IDatabase {

	private List<string> stadiumIDList;
	private Dictionary<string, StadiumData> stadiumList;

	private FlagDatabase flagDatabase;

	public void Init(FlagDatabase flagDatabase) {
		this.flagDatabase = flagDatabase;

		LoadDatabase();
	}

	/// <summary>
	/// Creates fresh collections on each call; Dictionary.Add throws on a repeated key, so each ID
	/// may appear only once.
	/// </summary>
	public void LoadDatabase() {
		stadiumIDList = new List<string>();
		stadiumIDList.Add("S1");
		stadiumIDList.Add("S2");
		stadiumIDList.Add("S3");
		stadiumIDList.Add("S4");
		stadiumIDList.Add("S5");
		stadiumIDList.Add("S6");

		stadiumList = new Dictionary<string, StadiumData>();
		stadiumList.Add("S1", new StadiumData("S1", "Malaysia", "Stadium", "env_stadium_Malaysia", "F3", defaultData: true, probability: 0.2f));
		stadiumList.Add("S2", new StadiumData("S2", "Thailand", "Temple", "env_stadium_Thailand", "F4", defaultData: false, probability: 0.2f));
		stadiumList.Add("S3", new StadiumData("S3", "South Korea", "Palace", "env_stadium_Korea", "F5", defaultData: false, probability: 0.2f));
		stadiumList.Add("S4", new StadiumData("S4", "Philippines", "Street Market", "env_stadium_Philippines", "F1", defaultData: false, probability: 0.2f));
		stadiumList.Add("S5", new StadiumData("S5", "Australia", "Outback", "env_stadium_Australia", "F10", defaultData: false, probability: 0.2f));
		stadiumList.Add("S6", new StadiumData("S6", "Brazil", "Carioca", "env_stadium_Brazil", "F16", defaultData: false, probability: 0.2f));
	}

	/// <summary>
	/// Returns the list held by the database itself, so a caller's changes are seen by later
	/// callers.
	/// </summary>
	public List<string> GetStadiumIDList() {
		return stadiumIDList;
	}

	public StadiumData GetStadiumData(string stadiumID) {
		StadiumData data = null;
		if (!stadiumList.ContainsKey(stadiumID)) {
			Debug.LogError("StadiumDatabase: " + stadiumID + " id not found in the database");
			return data;
		}

		// The stored instance is returned, and its flag data is set again on every lookup, e.g.
		// "S2" gets flag "F4".
		data = stadiumList[stadiumID];
		data.SetFlagData(flagDatabase.GetFlagData(data.StadiumFlagID));

		return data;
	}

}
