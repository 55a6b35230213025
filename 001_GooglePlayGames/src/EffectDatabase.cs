/*
 * Reads effect package definitions from an XML resource and indexes the available ones by ID. On
 * request it fills a package's prefab and preview sprite fields from Resources before returning
 * the package. Init must run before GetPackage or the list getters, and the ID list, name list and
 * hash are filled together in the same order of available packages.
 */
using UnityEngine;
using Galretix.Framework.Data;
using System.Collections;
using System.Collections.Generic;

public class EffectDatabase : MonoBehaviour
{
	private const string EffectPath = "Prefabs/Effect/";
	private const string EffectPreviewPath = "UI/Effects/";
	
	private EffectContainer effectContainer = null;
	private Hashtable EffectPackageHash = new Hashtable();
	
	private List<string> EffectPackageIDList = new List<string>();
	private List<string> EffectPackageNameList = new List<string>();
	
	/// <summary>
	/// Only packages marked Available go into the hash and the two lists, and a duplicate ID among
	/// them makes Hashtable.Add throw.
	/// </summary>
	public void Init ()
	{
		EffectPackageHash = new Hashtable();
		
		effectContainer = XMLSerializer.LoadByResources <EffectContainer> ("Data/Effect/EffectData");
		
		for (int i = 0; i < effectContainer.EffectPackageList.Count; i++)
		{
			if (effectContainer.EffectPackageList [i].Available)
			{
				string id = effectContainer.EffectPackageList [i].ID;
				string packageName = effectContainer.EffectPackageList [i].PackageName;
				
				EffectPackageIDList.Add (id);
				EffectPackageNameList.Add (packageName);
				EffectPackages package = effectContainer.EffectPackageList [i];
				EffectPackageHash.Add (id, package);
			}
		}
	}
	
	/// <summary>
	/// Returns null for an unknown ID. For a known ID, the stored package object itself receives
	/// the prefabs and preview sprite, so every caller shares those references and each call loads
	/// them from Resources again.
	/// </summary>
	public EffectPackages GetPackage (string effectPackageID)
	{
		EffectPackages result = null;
		
		if (EffectPackageHash.Contains (effectPackageID))
		{
			result = new EffectPackages ();
			result = LoadEffectPackages ((EffectPackages)EffectPackageHash [effectPackageID]);
			
			SpriteHolder s = Resources.Load<SpriteHolder>(EffectPreviewPath + result.EffectPreview);
			if (s != null)
			{
				result.PreviewSprite = s.sprite;
			}
		
			return (EffectPackages)EffectPackageHash [effectPackageID];
		}
		
		return result;
	}
	
	/// <summary>
	/// An empty effect name skips its prefab and leaves that field as it was; a non-empty name that
	/// does not resolve sets the field to null and logs an error.
	/// </summary>
	private EffectPackages LoadEffectPackages (EffectPackages package)
	{
		if (package.hitEffect != string.Empty)
		{
			package.HitEffectPrefab = LoadObjectAndCheck (EffectPath + package.hitEffect);
		}
		
		if (package.BallTravelEffect != string.Empty)
		{
			package.BallTravelPrefab = LoadObjectAndCheck (EffectPath + package.BallTravelEffect);
		}
		
		if (package.GroundImpactEffect != string.Empty)
		{
			package.GroundImpactPrefab = LoadObjectAndCheck (EffectPath + package.GroundImpactEffect);
		}
		return package;
	}
	
	private GameObject LoadObjectAndCheck (string path)
	{
		GameObject obj = (GameObject)Resources.Load (path, typeof (GameObject));
		
		if (obj == null)
		{
			Debug.LogError ("(EffectManager) Fail to locate asset path: " + path);
		}
		
		return obj;
	}
	
	public List<string> GetPackageIDList
	{
		get {
			return EffectPackageIDList;
		}
	}
	
	public List<string> GetPackageNameList
	{
		get {
			return EffectPackageNameList;
		}
	}
	
	public Hashtable GetEffectPackageHash
	{
		get {
			return EffectPackageHash;
		}
	}
}
