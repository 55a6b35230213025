/*
 * Builds an in-memory flag table for one game mode, made of an ordered ID list and an
 * ID-to-FlagData dictionary, and serves lookups from it. LoadDatabase must run before
 * GetFlagIDList or GetFlagData, because only the mode loaders create both collections.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlagDatabase : MonoBehaviour,IDatabase
{
	// variable
	private List<string> flagIDList;
	private Dictionary<string,FlagData> flagList;
	
	private void Awake()
	{
	}
	
	public void LoadDatabase()
	{
		LoadDatabase(GamePlayMode.INGAME);
	}
	
	/// <summary>
	/// INGAME and TUTORIAL share the same table. Any other mode leaves both collections as they
	/// were, which is null if nothing was loaded before.
	/// </summary>
	public void LoadDatabase(GamePlayMode mode)
	{
		switch (mode)
		{
			case GamePlayMode.INGAME:
			case GamePlayMode.TUTORIAL:
				InGameData();
			break;
			case GamePlayMode.STORYMODE:
				StoryModeData();
			break;
		}
	}
	
	// public
	public List<string> GetFlagIDList()
	{
		return flagIDList;
	}
	
	/// <summary>
	/// A missing ID logs an error and returns null instead of throwing.
	/// </summary>
	public FlagData GetFlagData(string flagID)
	{
		FlagData flagData = null;
		
		if (!flagList.ContainsKey(flagID))
		{
			Debug.LogError("FlagDatabase: " + flagID + " id not found in the database");
			return flagData;
		}
		
		flagData = flagList[flagID];
		return flagData;
	}
	
	/// <summary>
	/// Builds 18 IDs in order: F1 to F17 from the loop, then SF1. Each ID has a matching dictionary
	/// entry, so a new flag needs both a list ID and a dictionary entry, or GetFlagData will report
	/// it missing.
	/// </summary>
	private void InGameData()
	{
		// init id list
		flagIDList = new List<string>();
		for (int i=1;i<=17;i++)
		{
			flagIDList.Add("F" + i);
		}
		flagIDList.Add("SF1");
		
		// init flag list
		flagList = new Dictionary<string,FlagData>();
		
		flagList.Add("F1",new FlagData("F1","Philippines","PHI"));
		flagList.Add("F2",new FlagData("F2","Indonesia","INA"));
		flagList.Add("F3",new FlagData("F3","Malaysia","MAS"));
		flagList.Add("F4",new FlagData("F4","Thailand","THA"));
		flagList.Add("F5",new FlagData("F5","South Korea","KOR"));
		flagList.Add("F6",new FlagData("F6","Vietnam","VIE"));
		flagList.Add("F7",new FlagData("F7","Japan","JPN"));
		flagList.Add("F8",new FlagData("F8","Myanmar","MYA"));
		flagList.Add("F9",new FlagData("F9","Singapore","SIN"));
		flagList.Add("F10",new FlagData("F10","Australia","AUS"));
		flagList.Add("F11",new FlagData("F11","New Zealand","NZL"));
		flagList.Add("F12",new FlagData("F12","Belgium","BEL"));
		flagList.Add("F13",new FlagData("F13","France","FRA"));
		flagList.Add("F14",new FlagData("F14","Italy","ITA"));
		flagList.Add("F15",new FlagData("F15","China","CHN"));
		flagList.Add("F16",new FlagData("F16","Brazil","BRA"));
		flagList.Add("F17",new FlagData("F17","U.S.A","USA"));
		flagList.Add("SF1",new FlagData("SF1","Special Team","SPT"));
	}
	
	/// <summary>
	/// Story mode has 14 flags, F1 to F14, and some short names differ from the in-game table. For
	/// example, F1 is PHL here and PHI in-game, so the same ID gives a different FlagShortName in
	/// each mode.
	/// </summary>
	private void StoryModeData()
	{
		// init id list
		flagIDList = new List<string>();
		for (int i=1;i<=14;i++)
		{
			flagIDList.Add("F" + i);
		}
		
		// init flag list
		flagList = new Dictionary<string,FlagData>();
		
		flagList.Add("F1",new FlagData("F1","Philippines","PHL"));
		flagList.Add("F2",new FlagData("F2","Indonesia","IDN"));
		flagList.Add("F3",new FlagData("F3","Malaysia","MYS"));
		flagList.Add("F4",new FlagData("F4","Thailand","THA"));
		flagList.Add("F5",new FlagData("F5","South Korea","KOR"));
		flagList.Add("F6",new FlagData("F6","Vietnam","VNM"));
		flagList.Add("F7",new FlagData("F7","Japan","JPN"));
		flagList.Add("F8",new FlagData("F8","Myanmar","MMR"));
		flagList.Add("F9",new FlagData("F9","Singapore","SGP"));
		flagList.Add("F10",new FlagData("F10","Australia","AUS"));
		flagList.Add("F11",new FlagData("F11","New Zealand","NZL"));
		flagList.Add("F12",new FlagData("F12","Belgium","BEL"));
		flagList.Add("F13",new FlagData("F13","France","FRA"));
		flagList.Add("F14",new FlagData("F14","Italy","ITA"));
	}
}
