/*
 * Keeps an in-memory table of playable characters, keyed by string ID, so other code can look up
 * each character's appearance and attribute data. Nothing loads on its own: a caller picks a
 * GamePlayMode, and LoadDatabase rebuilds two parallel collections from hard-coded entries, an
 * ordered ID list and a dictionary from ID to CharacterData. The in-game and tutorial modes share
 * one roster of 54 characters, and story mode loads a separate roster of 10 in its place. The
 * lookup methods read whichever roster was loaded last, so they work only after a LoadDatabase
 * call and find only IDs from that roster.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity component whose Awake does no work, so its tables stay null until some other code calls
/// LoadDatabase. The same instance can be loaded again for another mode, which replaces the
/// previous roster.
/// </summary>
public class CharacterDatabase : MonoBehaviour, IDatabase {

	/// <summary>
	/// IDs in the order their Add calls are written. A position in this list is what
	/// GetCharacterListIndex reports, so reordering the Add calls changes the indices. It is null
	/// until the first load.
	/// </summary>
	List<string> characterIDList;
	/// <summary>
	/// Maps each ID to its data. The same loader builds it beside characterIDList, and the two must
	/// name the same IDs: an ID found only in the list makes GetCharacterData log an error and
	/// return null.
	/// </summary>
	Dictionary <string, CharacterData> characterList;
	
	/// <summary>
	/// Left empty, so nothing is loaded when the component wakes. The lookups need an explicit
	/// LoadDatabase call first, or they hit null fields and throw NullReferenceException.
	/// </summary>
	private void Awake () {
	}

	/// <summary>
	/// Parameterless overload that falls back to the in-game roster, so it loads the 54 national
	/// characters and never the CUS ones.
	/// </summary>
	public void LoadDatabase () {
		LoadDatabase (GamePlayMode.INGAME);
	}

	/// <summary>
	/// Picks a roster builder by mode, and that builder replaces both collections with new
	/// instances. A list handed out earlier by GetCharacterIDList still holds the old roster after
	/// a reload.
	/// </summary>
	public void LoadDatabase (GamePlayMode mode) {
		switch (mode) {
		case GamePlayMode.INGAME:
		// Tutorial falls through to the in-game case, so it gets the same 54 characters with the
		// same IDs and order.
		case GamePlayMode.TUTORIAL:
			InGameData ();
			break;
		case GamePlayMode.STORYMODE:
			// Story mode is the only case that loads the CUS roster.
			StoryModeData ();
			break;
		// Any other mode changes nothing. The previous roster stays loaded, or both fields stay
		// null if no roster was loaded yet.
		default:break;
		}
	}

	/// <summary>
	/// Returns the field itself, not a copy, so a caller that adds, removes or reorders entries
	/// changes the order this database reports from then on. Returns null before any load.
	/// </summary>
	public List<string> GetCharacterIDList () {
		return characterIDList;
	}

	/// <summary>
	/// Gives the ID's position in load order, or -1 from List.IndexOf when the ID is absent.
	/// Example: the in-game list holds three IDs per group in the order written, so MYS1 to MYS3
	/// take 0 to 2, IDN 3 to 5 and PHL 6 to 8, which makes KOR2 index 10. String equality here is
	/// case-sensitive, so kor2 gives -1.
	/// </summary>
	public int GetCharacterListIndex (string characterID) {
		return characterIDList.IndexOf (characterID);
	}

	/// <summary>
	/// Checks membership first, so a missing ID logs an error and yields null instead of throwing
	/// KeyNotFoundException, and callers must handle a null result. A null characterID still throws
	/// ArgumentNullException from ContainsKey.
	/// </summary>
	public CharacterData GetCharacterData (string characterID) {
		CharacterData characterData = null;
		
		if (!characterList.ContainsKey (characterID)) {
			Debug.LogError ("CharacterDatabase: " + characterID + " id not found in the database");
			return characterData;
		}
		// The indexer cannot throw here, because ContainsKey has just confirmed the key.
		characterData = characterList [characterID];
		return characterData;
	}

	/// <summary>
	/// Looks up exactly three IDs one at a time and keeps argument order in the result. Each
	/// missing ID leaves a null slot and logs its own error, so the array has length 3 but may hold
	/// nulls. For example, MYS1, XYZ, SPT3 yields data, null, data.
	/// </summary>
	public CharacterData[] GetCharactersData (string characterID1, string characterID2, string characterID3) {
		// Allocated at a fixed size of three, so this method cannot serve more or fewer
		// characters.
		CharacterData[] data = new CharacterData[3];
		
		data [0] = GetCharacterData (characterID1);
		data [1] = GetCharacterData (characterID2);
		data [2] = GetCharacterData (characterID3);
		
		return data;
	}

	/// <summary>
	/// Builds the standard roster: 18 groups of three, 54 IDs in all. Within a group, every entry
	/// has the same jersey and shoe material and the same trailing team label. A new character
	/// needs an Add in both the list and the dictionary, and its place in the list sets its index.
	/// </summary>
	void InGameData () {
		// A new list rather than a Clear, so references handed out earlier keep the previous
		// roster.
		characterIDList = new List<string> ();

		characterIDList.Add ("MYS1");
		characterIDList.Add ("MYS2");
		characterIDList.Add ("MYS3");
		characterIDList.Add ("IDN1");
		characterIDList.Add ("IDN2");
		characterIDList.Add ("IDN3");
		characterIDList.Add ("PHL1");
		characterIDList.Add ("PHL2");
		characterIDList.Add ("PHL3");
		characterIDList.Add ("KOR1");
		characterIDList.Add ("KOR2");
		characterIDList.Add ("KOR3");
		characterIDList.Add ("THA1");
		characterIDList.Add ("THA2");
		characterIDList.Add ("THA3");
		characterIDList.Add ("VNM1");
		characterIDList.Add ("VNM2");
		characterIDList.Add ("VNM3");
		characterIDList.Add ("JPN1");
		characterIDList.Add ("JPN2");
		characterIDList.Add ("JPN3");
		characterIDList.Add ("MMR1");
		characterIDList.Add ("MMR2");
		characterIDList.Add ("MMR3");
		characterIDList.Add ("SGP1");
		characterIDList.Add ("SGP2");
		characterIDList.Add ("SGP3");
		characterIDList.Add ("AUS1");
		characterIDList.Add ("AUS2");
		characterIDList.Add ("AUS3");
		characterIDList.Add ("NZL1");
		characterIDList.Add ("NZL2");
		characterIDList.Add ("NZL3");
		characterIDList.Add ("BEL1");
		characterIDList.Add ("BEL2");
		characterIDList.Add ("BEL3");
		characterIDList.Add ("FRA1");
		characterIDList.Add ("FRA2");
		characterIDList.Add ("FRA3");
		characterIDList.Add ("ITA1");
		characterIDList.Add ("ITA2");
		characterIDList.Add ("ITA3");
		characterIDList.Add ("CHN1");
		characterIDList.Add ("CHN2");
		characterIDList.Add ("CHN3");
		characterIDList.Add ("BRA1");
		characterIDList.Add ("BRA2");
		characterIDList.Add ("BRA3");
		characterIDList.Add ("USA1");
		characterIDList.Add ("USA2");
		characterIDList.Add ("USA3");
		// The SPT group closes the list, so its IDs take indices 51 to 53.
		characterIDList.Add ("SPT1");
		characterIDList.Add ("SPT2");
		characterIDList.Add ("SPT3");
		
		// Dictionary.Add throws ArgumentException on a repeated key. A copied line left with an
		// old ID therefore stops the load partway, with the list already rebuilt but the
		// dictionary incomplete.
		characterList = new Dictionary <string, CharacterData> ();
		
		//MYS
		characterList.Add ("MYS1", new CharacterData ("MYS1", "Firdaus",	 CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T1, "mat_body_1_S2", "mat_head_1_S2", "mat_hair_1_T1", "mat_jersey_Malaysia_1", "mat_shoe_Malaysia_1", 91, 67, 91, "Malaysia"));
		// Constructor arguments, in order: the ID again, a name, body, head and hair enum values,
		// five material name strings, three integers and a team label string. The jersey and shoe
		// material names embed the label text, as Malaysia appears in mat_jersey_Malaysia_1.
		characterList.Add ("MYS2", new CharacterData ("MYS2", "Iskandar" , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T1, "mat_body_1_S2", "mat_head_7_S2", "mat_hair_7_T1", "mat_jersey_Malaysia_1", "mat_shoe_Malaysia_1", 85, 71, 90, "Malaysia"));
		characterList.Add ("MYS3", new CharacterData ("MYS3", "Razak"	 , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_2, CharacterData.HairType.cha_hair_2_T1, "mat_body_1_S3", "mat_head_2_S3", "mat_hair_2_T1", "mat_jersey_Malaysia_1", "mat_shoe_Malaysia_1", 91, 65, 92, "Malaysia"));
		
		//IDN
		characterList.Add ("IDN1", new CharacterData ("IDN1", "Indraputra", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T2, "mat_body_1_S2", "mat_head_8_S2", "mat_hair_8_T2", "mat_jersey_Indonesia_1", "mat_shoe_Indonesia_1", 57, 63, 79, "Indonesia"));
		characterList.Add ("IDN2", new CharacterData ("IDN2", "Taufik"	  , CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T2, "mat_body_1_S2", "mat_head_1_S4", "mat_hair_1_T2", "mat_jersey_Indonesia_1", "mat_shoe_Indonesia_1", 54, 67, 82, "Indonesia"));
		characterList.Add ("IDN3", new CharacterData ("IDN3", "Vincent"	  , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T2, "mat_body_1_S2", "mat_head_7_S4", "mat_hair_7_T2", "mat_jersey_Indonesia_1", "mat_shoe_Indonesia_1", 59, 63, 84, "Indonesia"));
		
		//PHL
		characterList.Add ("PHL1", new CharacterData ("PHL1", "Chrislann",  CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T3, "mat_body_1_S3", "mat_head_3_S3", "mat_hair_3_T3", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 60, 80, 82, "Philippines"));
		characterList.Add ("PHL2", new CharacterData ("PHL2", "Gabriel"	   , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T4, "mat_body_1_S3", "mat_head_8_S3", "mat_hair_8_T4", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 59, 87, 87, "Philippines"));
		characterList.Add ("PHL3", new CharacterData ("PHL3", "Rodrigo"	   , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_2, CharacterData.HairType.cha_hair_2_T3, "mat_body_1_S2", "mat_head_2_S2", "mat_hair_2_T3", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 60, 82, 87, "Philippines"));
		
		//KOR
		characterList.Add ("KOR1", new CharacterData ("KOR1", "Kim" , CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T3, "mat_body_1_S1", "mat_head_1_S1", "mat_hair_1_T3", "mat_jersey_South Korea_1", "mat_shoe_South Korea_1", 87, 55, 82, "South Korea"));
		characterList.Add ("KOR2", new CharacterData ("KOR2", "Lee"	, CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_6_T2, "mat_body_1_S1", "mat_head_6_S1", "mat_hair_6_T2", "mat_jersey_South Korea_1", "mat_shoe_South Korea_1", 84, 57, 80, "South Korea"));
		characterList.Add ("KOR3", new CharacterData ("KOR3", "Park"	, CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_5, CharacterData.HairType.cha_hair_5_T4, "mat_body_1_S1", "mat_head_5_S1", "mat_hair_5_T4", "mat_jersey_South Korea_1", "mat_shoe_South Korea_1", 87, 57, 85, "South Korea"));
		
		//THA
		characterList.Add ("THA1", new CharacterData ("THA1", "Ditt"	  , CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_4_T1, "mat_body_1_S2", "mat_head_4_S2", "mat_hair_4_T1", "mat_jersey_Thailand_1", "mat_shoe_Thailand_1", 94, 68, 94, "Thailand"));
		characterList.Add ("THA2", new CharacterData ("THA2", "Nattapat" , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T1, "mat_body_1_S2", "mat_head_3_S2", "mat_hair_3_T1", "mat_jersey_Thailand_1", "mat_shoe_Thailand_1", 86, 74, 88, "Thailand"));
		characterList.Add ("THA3", new CharacterData ("THA3", "Suphatra" , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T1, "mat_body_1_S2", "mat_head_8_S4", "mat_hair_8_T1", "mat_jersey_Thailand_1", "mat_shoe_Thailand_1", 94, 66, 94, "Thailand"));
		
		//VNM
		characterList.Add ("VNM1", new CharacterData ("VNM1", "Cuong", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_5, CharacterData.HairType.cha_hair_5_T2, "mat_body_1_S1", "mat_head_5_S4", "mat_hair_5_T2", "mat_jersey_Vietnam_1", "mat_shoe_Vietnam_1", 86, 55, 83, "Vietnam"));
		characterList.Add ("VNM2", new CharacterData ("VNM2", "Danh"	  , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T2, "mat_body_1_S1", "mat_head_3_S1", "mat_hair_3_T2", "mat_jersey_Vietnam_1", "mat_shoe_Vietnam_1", 80, 55, 83, "Vietnam"));
		characterList.Add ("VNM3", new CharacterData ("VNM3", "Hoang"	  , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T3, "mat_body_1_S1", "mat_head_8_S1", "mat_hair_8_T3", "mat_jersey_Vietnam_1", "mat_shoe_Vietnam_1", 86, 55, 86, "Vietnam"));
		
		//JPN
		characterList.Add ("JPN1", new CharacterData ("JPN1", "Yamada", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_6_T3, "mat_body_1_S1", "mat_head_6_S4", "mat_hair_6_T3", "mat_jersey_Japan_1", "mat_shoe_Japan_1", 76, 53, 74, "Japan"));
		characterList.Add ("JPN2", new CharacterData ("JPN2", "Daisuke" , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T5, "mat_body_1_S1", "mat_head_1_S1", "mat_hair_1_T5", "mat_jersey_Japan_1", "mat_shoe_Japan_1", 74, 53, 73, "Japan"));
		characterList.Add ("JPN3", new CharacterData ("JPN3", "Shinji"  , CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T1, "mat_body_1_S1", "mat_head_1_S5", "mat_hair_1_T4", "mat_jersey_Japan_1", "mat_shoe_Japan_1", 76, 54, 75, "Japan"));
		
		//MMR
		characterList.Add ("MMR1", new CharacterData ("MMR1", "Aung", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T3, "mat_body_1_S2", "mat_head_7_S5", "mat_hair_7_T3", "mat_jersey_Myanmar_1", "mat_shoe_Myanmar_1", 77, 52, 77, "Myanmar"));
		characterList.Add ("MMR2", new CharacterData ("MMR2", "Htay" , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_2_T1, "mat_body_1_S2", "mat_head_3_S2", "mat_hair_2_T2", "mat_jersey_Myanmar_1", "mat_shoe_Myanmar_1", 70, 50, 75, "Myanmar"));
		characterList.Add ("MMR3", new CharacterData ("MMR3", "Khine", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_4_T2, "mat_body_1_S2", "mat_head_4_S2", "mat_hair_4_T2", "mat_jersey_Myanmar_1", "mat_shoe_Myanmar_1", 75, 55, 77, "Myanmar"));
		
		//SGP
		characterList.Add ("SGP1", new CharacterData ("SGP1", "Syafiq" , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T6, "mat_body_1_S2", "mat_head_8_S6", "mat_hair_8_T6", "mat_jersey_Singapore_1", "mat_shoe_Singapore_1", 62, 60, 73, "Singapore"));
		characterList.Add ("SGP2", new CharacterData ("SGP2", "Faizal" , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_5, CharacterData.HairType.cha_hair_3_T2, "mat_body_1_S2", "mat_head_5_S2", "mat_hair_3_T5", "mat_jersey_Singapore_1", "mat_shoe_Singapore_1", 64, 59, 72, "Singapore"));
		characterList.Add ("SGP3", new CharacterData ("SGP3", "Osman"  , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T1, "mat_body_1_S2", "mat_head_3_S5", "mat_hair_3_T1", "mat_jersey_Singapore_1", "mat_shoe_Singapore_1", 64, 59, 74, "Singapore"));
		
		//AUS
		characterList.Add ("AUS1", new CharacterData ("AUS1", "Oliver", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T3, "mat_body_1_S1", "mat_head_3_S4", "mat_hair_3_T4", "mat_jersey_Australia_1", "mat_shoe_Australia_1", 60, 54, 68, "Australia"));
		characterList.Add ("AUS2", new CharacterData ("AUS2", "Noah"	 , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T1, "mat_body_1_S1", "mat_head_8_S5", "mat_hair_8_T5", "mat_jersey_Australia_1", "mat_shoe_Australia_1", 50, 50, 67, "Australia"));
		characterList.Add ("AUS3", new CharacterData ("AUS3", "Hunter"	 , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T2, "mat_body_1_S1", "mat_head_7_S1", "mat_hair_7_T4", "mat_jersey_Australia_1", "mat_shoe_Australia_1", 60, 57, 70, "Australia"));
		
		//NZL
		characterList.Add ("NZL1", new CharacterData ("NZL1", "Mason", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T3, "mat_body_1_S1", "mat_head_7_S6", "mat_hair_7_T5", "mat_jersey_New Zealand_1", "mat_shoe_New Zealand_1", 68, 42, 66, "New Zealand"));
		characterList.Add ("NZL2", new CharacterData ("NZL2", "Nathan", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_4_T1, "mat_body_1_S1", "mat_head_4_S1", "mat_hair_4_T3", "mat_jersey_New Zealand_1", "mat_shoe_New Zealand_1", 64, 44, 65, "New Zealand"));
		characterList.Add ("NZL3", new CharacterData ("NZL3", "Tyler", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T6, "mat_body_1_S1", "mat_head_8_S7", "mat_hair_8_T7", "mat_jersey_New Zealand_1", "mat_shoe_New Zealand_1", 66, 42, 68, "New Zealand"));
		
		//BEL
		characterList.Add ("BEL1", new CharacterData ("BEL1", "Bram"	, CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_6_T2, "mat_body_1_S1", "mat_head_6_S5", "mat_hair_6_T1", "mat_jersey_Belgium_1", "mat_shoe_Belgium_1", 68, 53, 70, "Belgium"));
		characterList.Add ("BEL2", new CharacterData ("BEL2", "Jayden", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T4, "mat_body_1_S1", "mat_head_8_S8", "mat_hair_8_T8", "mat_jersey_Belgium_1", "mat_shoe_Belgium_1", 65, 55, 73, "Belgium"));
		characterList.Add ("BEL3", new CharacterData ("BEL3", "Lucas"	, CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T2, "mat_body_1_S1", "mat_head_8_S9", "mat_hair_8_T9", "mat_jersey_Belgium_1", "mat_shoe_Belgium_1", 68, 53, 73, "Belgium"));
		
		//FRA
		characterList.Add ("FRA1", new CharacterData ("FRA1", "Benoit", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_2_T3, "mat_body_1_S1", "mat_head_3_S6", "mat_hair_2_T4", "mat_jersey_France_1", "mat_shoe_France_1", 60, 40, 66, "France"));
		characterList.Add ("FRA2", new CharacterData ("FRA2", "Francois", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_4_T2, "mat_body_1_S1", "mat_head_4_S4", "mat_hair_4_T4", "mat_jersey_France_1", "mat_shoe_France_1", 63, 40, 64, "France"));
		characterList.Add ("FRA3", new CharacterData ("FRA3", "Matthieu", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T1, "mat_body_1_S1", "mat_head_7_S7", "mat_hair_7_T6", "mat_jersey_France_1", "mat_shoe_France_1", 65, 45, 66, "France"));
		
		//ITA
		characterList.Add ("ITA1", new CharacterData ("ITA1", "Cario"	, CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T4, "mat_body_1_S1", "mat_head_3_S7", "mat_hair_3_T7", "mat_jersey_Italy_1", "mat_shoe_Italy_1", 60, 41, 42, "Italy"));
		characterList.Add ("ITA2", new CharacterData ("ITA2", "Riccardo", CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_2, CharacterData.HairType.cha_hair_2_T1, "mat_body_1_S1", "mat_head_2_S1", "mat_hair_2_T5", "mat_jersey_Italy_1", "mat_shoe_Italy_1", 54, 39, 58, "Italy"));
		characterList.Add ("ITA3", new CharacterData ("ITA3", "Stefano", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_3_T3, "mat_body_1_S1", "mat_head_6_S6", "mat_hair_3_T6", "mat_jersey_Italy_1", "mat_shoe_Italy_1", 60, 38, 46, "Italy"));
		
		//CHN
		characterList.Add ("CHN1", new CharacterData ("CHN1", "Chen"  , CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_2_T3, "mat_body_1_S1", "mat_head_3_S8", "mat_hair_2_T6", "mat_jersey_China_1", "mat_shoe_China_1", 64, 40, 63, "China"));
		characterList.Add ("CHN2", new CharacterData ("CHN2", "Wang"  , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T3, "mat_body_1_S1", "mat_head_7_S8", "mat_hair_7_T7", "mat_jersey_China_1", "mat_shoe_China_1", 60, 44, 62, "China"));
		characterList.Add ("CHN3", new CharacterData ("CHN3", "Zhang"  , CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T1, "mat_body_1_S1", "mat_head_1_S5", "mat_hair_1_T6", "mat_jersey_China_1", "mat_shoe_China_1", 62, 42, 64, "China"));
		
		//BRA
		characterList.Add ("BRA1", new CharacterData ("BRA1", "Pedro"	 , CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_3_T4, "mat_body_1_S2", "mat_head_4_S2", "mat_hair_3_T7", "mat_jersey_Brazil_1", "mat_shoe_Brazil_1", 40, 40, 65, "Brazil"));
		characterList.Add ("BRA2", new CharacterData ("BRA2", "Anderson", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T2, "mat_body_1_S3", "mat_head_8_S10", "mat_hair_8_T10", "mat_jersey_Brazil_1", "mat_shoe_Brazil_1", 42, 45, 63, "Brazil"));
		characterList.Add ("BRA3", new CharacterData ("BRA3", "Gabriel"	 , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_7, CharacterData.HairType.cha_hair_7_T2, "mat_body_1_S2", "mat_head_7_S9", "mat_hair_7_T8", "mat_jersey_Brazil_1", "mat_shoe_Brazil_1", 45, 43, 63, "Brazil"));
		
		//USA
		characterList.Add ("USA1", new CharacterData ("USA1", "Donald", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_6_T3, "mat_body_1_S1", "mat_head_6_S7", "mat_hair_6_T4", "mat_jersey_U.S.A_1", "mat_shoe_U.S.A_1", 33, 50, 49, "U.S.A"));
		characterList.Add ("USA2", new CharacterData ("USA2", "Edward", CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T5, "mat_body_1_S1", "mat_head_1_S6", "mat_hair_1_T7", "mat_jersey_U.S.A_1", "mat_shoe_U.S.A_1", 30, 53, 53, "U.S.A"));
		characterList.Add ("USA3", new CharacterData ("USA3", "Ryan"	 , CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T3, "mat_body_1_S1", "mat_head_1_S7", "mat_hair_1_T8", "mat_jersey_U.S.A_1", "mat_shoe_U.S.A_1", 30, 48, 53, "U.S.A"));
		
		//SPT
		characterList.Add ("SPT1", new CharacterData ("SPT1", "Girl1", CharacterData.BodyType.cha_body_base_4, CharacterData.HeadType.cha_head_9, CharacterData.HairType.cha_hair_9_T1, "mat_body_1_S4", "mat_head_9_S1", "mat_hair_9_T1", "mat_jersey_Special Team_1", "mat_shoe_Special Team_1", 92, 89, 95, "Special Team"));
		// Only the SPT group uses cha_body_base_4, cha_head_9 and the mat_body_1_S4 body material.
		// The other 51 in-game entries use body bases 1 to 3 and heads 1 to 8.
		characterList.Add ("SPT2", new CharacterData ("SPT2", "Girl2", CharacterData.BodyType.cha_body_base_4, CharacterData.HeadType.cha_head_9, CharacterData.HairType.cha_hair_9_T2, "mat_body_1_S4", "mat_head_9_S1", "mat_hair_9_T2", "mat_jersey_Special Team_1", "mat_shoe_Special Team_1", 88, 95, 91, "Special Team"));
		characterList.Add ("SPT3", new CharacterData ("SPT3", "Girl3", CharacterData.BodyType.cha_body_base_4, CharacterData.HeadType.cha_head_9, CharacterData.HairType.cha_hair_9_T3, "mat_body_1_S4", "mat_head_9_S1", "mat_hair_9_T3", "mat_jersey_Special Team_1", "mat_shoe_Special Team_1", 92, 88, 95, "Special Team"));

	}

	/// <summary>
	/// Builds the story roster of ten IDs, CUS1 to CUS10. Every entry passes the same Philippines
	/// jersey and shoe material names and 50 for all three integers, while the appearance arguments
	/// and the trailing label vary. Appearances repeat in-game entries of the same name; for
	/// example, CUS1 reuses MYS1's body, head, hair and their materials.
	/// </summary>
	void StoryModeData () {
		// Once this list replaces the in-game one, in-game IDs such as MYS1 are no longer found:
		// GetCharacterListIndex returns -1, and GetCharacterData logs an error and returns null.
		characterIDList = new List<string> ();

		characterIDList.Add ("CUS1");
		characterIDList.Add ("CUS2");
		characterIDList.Add ("CUS3");
		characterIDList.Add ("CUS4");
		characterIDList.Add ("CUS5");
		characterIDList.Add ("CUS6");
		characterIDList.Add ("CUS7");
		characterIDList.Add ("CUS8");
		characterIDList.Add ("CUS9");
		// Order follows the Add calls, not string sorting, so CUS10 gets index 9, right after
		// CUS9.
		characterIDList.Add ("CUS10");

		// The same duplicate-key rule applies as in the in-game dictionary: each CUS ID may be
		// added only once.
		characterList = new Dictionary <string, CharacterData> ();
		
		// Matches MYS1 apart from the key, the jersey and shoe names and the integers. The label
		// still reads Malaysia while the jersey names the Philippines, and the entries below
		// follow the same pattern.
		characterList.Add ("CUS1", new CharacterData ("CUS1", "Firdaus",	 CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_1, CharacterData.HairType.cha_hair_1_T1, "mat_body_1_S2", "mat_head_1_S2", "mat_hair_1_T1", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Malaysia"));
		characterList.Add ("CUS2", new CharacterData ("CUS2", "Khine",	 CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_4, CharacterData.HairType.cha_hair_4_T2, "mat_body_1_S2", "mat_head_4_S2", "mat_hair_4_T2", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Myanmar"));
		characterList.Add ("CUS3", new CharacterData ("CUS3", "Yamada",  CharacterData.BodyType.cha_body_base_1, CharacterData.HeadType.cha_head_6, CharacterData.HairType.cha_hair_6_T3, "mat_body_1_S1", "mat_head_6_S4", "mat_hair_6_T3", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Japan"));

		characterList.Add ("CUS4", new CharacterData ("CUS4", "Chrislann",  CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T3, "mat_body_1_S3", "mat_head_3_S3", "mat_hair_3_T3", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Philippines"));
		characterList.Add ("CUS5", new CharacterData ("CUS5", "Cario"	,  CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_3_T4, "mat_body_1_S1", "mat_head_3_S7", "mat_hair_3_T7", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Italy"));
		characterList.Add ("CUS6", new CharacterData ("CUS6", "Htay" ,  CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_3, CharacterData.HairType.cha_hair_2_T1, "mat_body_1_S2", "mat_head_3_S2", "mat_hair_2_T2", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Myanmar"));

		characterList.Add ("CUS7", new CharacterData ("CUS7", "Park"	, CharacterData.BodyType.cha_body_base_2, CharacterData.HeadType.cha_head_5, CharacterData.HairType.cha_hair_5_T4, "mat_body_1_S1", "mat_head_5_S1", "mat_hair_5_T4", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "South Korea"));
		characterList.Add ("CUS8", new CharacterData ("CUS8", "Suphatra" , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T1, "mat_body_1_S2", "mat_head_8_S4", "mat_hair_8_T1", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Thailand"));

		characterList.Add ("CUS9", new CharacterData ("CUS9", "Syafiq" , CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T6, "mat_body_1_S2", "mat_head_8_S6", "mat_hair_8_T6", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Singapore"));

		// Last story entry. A new one needs both a list Add above and a dictionary Add here, or
		// index queries and data lookups will disagree.
		characterList.Add ("CUS10", new CharacterData ("CUS10", "Lucas", CharacterData.BodyType.cha_body_base_3, CharacterData.HeadType.cha_head_8, CharacterData.HairType.cha_hair_8_T2, "mat_body_1_S1", "mat_head_8_S9", "mat_hair_8_T9", "mat_jersey_Philippines_1", "mat_shoe_Philippines_1", 50, 50, 50, "Belgium"));
	}
}
