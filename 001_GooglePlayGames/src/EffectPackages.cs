/*
 * XML model for effect packages: EffectContainer is the EffectData root with one EffectPackage
 * element per entry, each storing effect names, types, probability and two flags, while the prefab
 * and sprite fields are XmlIgnore runtime slots that are never written.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlRootAttribute("EffectData")]
public class EffectContainer
{
	[XmlElementAttribute("EffectPackage")]
	public List<EffectPackages> EffectPackageList = new List<EffectPackages>();
}

public class EffectPackages
{
	[XmlAttributeAttribute("packageName")]
	public string PackageName;	

	[XmlElementAttribute("ID")]
	public string ID;	

	[XmlElementAttribute("HitEffect")]
	public string hitEffect;	

	[XmlElementAttribute("HitType")]
	public EffectType hitType;

	[XmlElementAttribute("BallTravelEffect")]
	public string BallTravelEffect;

	[XmlElementAttribute("BallTravelType")]
	public EffectType BallTravelType;

	[XmlElementAttribute("GroundImpactEffect")]
	public string GroundImpactEffect;

	/// <summary>
	/// This element name is what gets read and written; changing it means files written under it no
	/// longer fill GroundImpactType.
	/// </summary>
	[XmlElementAttribute("GroundImapctType")]
	public EffectType GroundImpactType;

	[XmlElementAttribute("OverlayEffect")]
	public string OverlayEffect;

	[XmlElementAttribute("EffectPreview")]
	public string EffectPreview;

	[XmlElementAttribute("Probability")]
	public float Probability;
	
	/// <summary>
	/// Stored as an int: the UnlockDefault setter writes 1 for true and 0 for false, and the getter
	/// reads any nonzero value as true.
	/// </summary>
	[XmlElementAttribute("UnlockDefault")]
	public int unlockDefault;
	[XmlIgnoreAttribute]
	public bool UnlockDefault
	{
		get
		{ return System.Convert.ToBoolean(unlockDefault); }
		set
		{ unlockDefault = System.Convert.ToInt16(value); }
	}
	
	/// <summary>
	/// Available is saved under the element name Visible, as 0 or 1.
	/// </summary>
	[XmlElementAttribute("Visible")]
	public int available;
	[XmlIgnoreAttribute]
	public bool Available
	{
		get
		{ return System.Convert.ToBoolean(available); }
		set
		{ available = System.Convert.ToInt16(value); }
	}

	[XmlIgnoreAttribute]
	public GameObject HitEffectPrefab;

	[XmlIgnoreAttribute]
	public GameObject BallTravelPrefab;

	[XmlIgnoreAttribute]
	public GameObject GroundImpactPrefab;

	[XmlIgnoreAttribute]
	public Sprite OverlaySprite;

	[XmlIgnoreAttribute]
	public Sprite PreviewSprite;
}
