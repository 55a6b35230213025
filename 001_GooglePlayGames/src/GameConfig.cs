/*
 * Serializable settings record with a version number and a step runner that upgrades older saved
 * copies.
 */
using System;
using UnityEngine;

[Serializable]
public class GameConfig{
	/// <summary>
	/// Takes the value of the static Version when each instance is created.
	/// </summary>
	public int VersionCode = Version; 
	public bool BGMOn = true;
	public bool SFXOn = true;
	public bool ShowCharacterInfo = true;
	public bool FirstPlayPrompt = true;
	public int RatingPrompt = 2;
	public int[] NotificationsID = new int[3];
    public static int Version = 1;

	/// <summary>
	/// Copies every setting except NotificationsID, which keeps this instance's array.
	/// </summary>
	public void Overwrite(GameConfig config)
	{
		this.VersionCode 		= config.VersionCode; 
		this.BGMOn 				= config.BGMOn;

		this.SFXOn 				= config.SFXOn;
		this.ShowCharacterInfo 	= config.ShowCharacterInfo;
		this.FirstPlayPrompt 	= config.FirstPlayPrompt;
		this.RatingPrompt 		= config.RatingPrompt;
	}

	/// <summary>
	/// Sets VersionCode to the current Version, then runs one step for each version after
	/// fromVersion up to toVersion. For example, going from 0 to 1 runs Version1, which replaces
	/// NotificationsID with a new three-slot array of zeros; when fromVersion &gt;= toVersion, no
	/// step runs.
	/// </summary>
	public void UpgradeData(int fromVersion, int toVersion)
	{
		VersionCode = Version;

		for(int i = fromVersion;i<toVersion;i++)
		{
			int newVersionCode = i+1;
			switch(newVersionCode)
			{
				case 1: Version1();break;
				default: break;	
			}
		}
	}

	private void Version1()
	{
		NotificationsID = new int[3];
	}
}
