/*
 * Holds one flag's ID, name and short name, and lazily loads its sprite from Resources under
 * UI/Flags/ using the flag name, e.g. "UI/Flags/Japan".
 */
using UnityEngine;

public class FlagData
{
	// variable
	private const string flagPath = "UI/Flags/";
	private string flagID;
	private string flagName;
	private string flagShortName;
	private Sprite flagImage;
	
	public FlagData(string flagID, string flagName, string flagShortName)
	{
		SetFlagData(flagID,flagName,flagShortName);
	}
	
	public string FlagID
	{
		get
		{
			return flagID;
		}
	}
	
	public string FlagName
	{
		get
		{
			return flagName;
		}
	}
	
	public string FlagShortName
	{
		get
		{
			return flagShortName;
		}
	}
	
	/// <summary>
	/// The sprite is cached after the first successful load; a failed load logs an error on every
	/// read and is tried again on the next one.
	/// </summary>
	public Sprite FlagImage
	{
		get
		{
			if (flagImage == null)
			{
				SpriteHolder s = Resources.Load<SpriteHolder>(flagPath + flagName);
				if (s != null)
				{
					flagImage = s.sprite;
				}
			}
			if (flagImage == null)
			{
				Debug.LogError("Flag Data: Failed to load Flag Sprite: " + flagName);
			}
			return flagImage;
		}
	}
	
	public void SetFlagData(string flagID, string flagName, string flagShortName)
	{
		this.flagID = flagID;
		this.flagName = flagName;
		this.flagShortName = flagShortName;
	}
}
