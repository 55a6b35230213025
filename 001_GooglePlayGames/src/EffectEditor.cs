/*
 * Edits the effect package list stored as XML under Resources from the inspector. Ticking
 * AddPackage, EditPackage, RemovePackage or Clear makes Update run that action on the next frame,
 * and each action sets its flag back to false first so it runs once. Add, edit and remove each
 * reload the whole container, find the entry by PackageID, change the list and write the whole
 * container back, then clear the form. LoadPackageData fills the form from an existing package so
 * it can be edited and saved again. Outcomes flash Panel red or green for a third of a second.
 */
using System.Collections;
using System.Collections.Generic;
using Galretix.Framework.Data;
using UnityEngine;
using UnityEngine.UI;

public class EffectEditor : MonoBehaviour
{
    /// <summary>
    /// Resources path, without extension, naming the same EffectData.xml that SaveFile writes under
    /// Application.dataPath.
    /// </summary>
    private const string dataPath = "Data/Effect/EffectData";
    /// <summary>
    /// Folder under Resources where LoadPackageData looks for a SpriteHolder named by the package's
    /// EffectPreview.
    /// </summary>
    private const string EffectPreviewPath = "UI/Effects/";
    /// <summary>
    /// Set red or green by FailEffect and SuccessEffect, then back to white by waiting.
    /// </summary>
    public Image Panel;

    /// <summary>
    /// Package is private and lacks SerializeField, so it does not appear in the inspector; it is
    /// only scratch space for building or loading an entry.
    /// </summary>
    [Header(" ")]
    private EffectPackages Package;

    #region Header
    [SerializeField]
    private string PackageID;
    [SerializeField]
    private string PackageName;
    #endregion
    #region HitEffect
    [Header(" ")]
    [SerializeField]
    private GameObject HitEffect;
    /// <summary>
    /// The name fields are set only by LoadPackageData and ClearSetting; add and edit take each
    /// name from the assigned object or sprite instead.
    /// </summary>
    private string HitEffectName;
    [SerializeField]
    private EffectType HitType = EffectType.NONE;
    #endregion
    #region BallTravelEffect
    [SerializeField]
    private GameObject BallTravelEffect;
    private string BallEffectName;
    [SerializeField]
    private EffectType BallTravelType = EffectType.NONE;
    #endregion
    #region GroundImpactEffect
    [SerializeField]
    private GameObject GroundImpactEffect;
    private string GroundImpactName;
    [SerializeField]
    private EffectType GroundImpactType = EffectType.NONE;
    #endregion
    #region OverlayEffect
    [Header(" ")]
    [SerializeField]
    private Sprite OverlaySprite;
    /// <summary>
    /// Like the effect names, add and edit ignore this and use OverlaySprite.name.
    /// </summary>
    [SerializeField]
    private string OverlayName;
    #endregion
    #region EffectPreview
    [Header(" ")]
    [SerializeField]
    private Sprite PreviewSprite;
    /// <summary>
    /// Edit falls back to this name when PreviewSprite is empty; add does not read it.
    /// </summary>
    [SerializeField]
    private string PreviewName;
    #endregion
    #region Probability
    [SerializeField]
    [Header(" ")]
    private float Probability;
    #endregion
    #region Unlock Default
    [Header(" ")]
    [SerializeField]
    private bool UnlockDefault;
    #endregion
    #region Available
    [SerializeField]
    private bool Available;
    #endregion

    #region Button
    [Header(" ")]
    public bool AddPackage = false;
    public bool EditPackage = false;
    public bool Clear = false;

    /// <summary>
    /// Removal asks for no confirmation and deletes the entry whose ID equals PackageID.
    /// </summary>
    [Header("!---Warning---!")]
    public bool RemovePackage = false;
    #endregion

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The checks run in this order, so if several flags are set in the same frame add runs
        // first, and because a successful add clears the form, a following edit or remove then
        // searches for an empty PackageID.
        if (AddPackage)
        {
            AddNewPackageData();
        }

        if (EditPackage)
        {
            EditPackageData();
        }

        if (RemovePackage)
        {
            RemovePackageData();
        }

        if (Clear)
        {
            ClearSetting();
        }
    }

    private EffectContainer LoadFile()
    {
        return XMLSerializer.LoadByResources<EffectContainer>(dataPath);
    }

    private void SaveFile(EffectContainer effectContainer)
    {
        // Writes the full container over the file, so every package in the list is rewritten on
        // each save.
        XMLSerializer.SaveXML<EffectContainer>(Application.dataPath + ("/Resources/Data/Effect/EffectData.xml"), effectContainer);
    }

    #region Private Method

    private void ClearSetting()
    {
        // Clearing its own flag stops Update from repeating the clear; add, edit and remove also
        // call this after succeeding.
        Clear = false;
        PackageID = string.Empty;
        PackageName = string.Empty;
        HitEffect = null;
        HitEffectName = string.Empty;
        HitType = EffectType.NONE;
        BallTravelEffect = null;
        BallEffectName = string.Empty;
        BallTravelType = EffectType.NONE;
        GroundImpactEffect = null;
        GroundImpactName = string.Empty;
        GroundImpactType = EffectType.NONE;
        OverlaySprite = null;
        OverlayName = string.Empty;
        PreviewSprite = null;
        PreviewName = string.Empty;
        Probability = 0;
        UnlockDefault = false;
        Available = false;
    }
    private void AddNewPackageData()
    {
        AddPackage = false;

        EffectContainer effectContainer = LoadFile();
        // The duplicate check runs before the blank check, so an empty PackageID that some entry
        // already has logs the duplicate message, not the blank one.
        for (int x = 0; x < effectContainer.EffectPackageList.Count; x++)
        {
            if (effectContainer.EffectPackageList[x].ID == PackageID)
            {
                Debug.Log("######### Add Package Fail #########");
                Debug.Log("#Fail Messsage: ID Already been use");
                FailEffect();
                return;
            }
        }

        if (PackageID != string.Empty)
        {
            Package = new EffectPackages();
            Package.ID = PackageID; Package.PackageName = PackageName;
            //hit effect
            if (HitEffect != null)
            {
                // Each effect slot is optional: with no object the name is stored as an empty
                // string and the type is left unset, but an object whose type is NONE aborts the
                // whole add before anything is saved.
                if (HitType != EffectType.NONE)
                {
                    Package.hitEffect = HitEffect.name;
                    Package.hitType = HitType;
                }
                else
                {

                    Debug.Log("######### Add Package Fail #########");
                    Debug.Log("#Fail Messsage: HitType is NONE");

                    FailEffect();
                    return;
                }
            }
            else
            {
                Package.hitEffect = string.Empty;              
            }

            //ball travel
            if (BallTravelEffect != null)
            {
                if (BallTravelType != EffectType.NONE)
                {
                    Package.BallTravelEffect = BallTravelEffect.name;
                    Package.BallTravelType = BallTravelType;
                }
                else
                {

                    Debug.Log("######### Add Package Fail #########");
                    Debug.Log("#Fail Messsage: BallTravelType is NONE");

                    FailEffect();
                    return;
                }
            }
            else
            {
                Package.BallTravelEffect = string.Empty;             
            }

            //ground impact
            if (GroundImpactEffect != null)
            {
                if (GroundImpactType != EffectType.NONE)
                {
                    Package.GroundImpactEffect = GroundImpactEffect.name;
                    Package.GroundImpactType = GroundImpactType;
                }
                else
                {

                    Debug.Log("######### Add Package Fail #########");
                    Debug.Log("#Fail Messsage: GroundImpactType is NONE");

                    FailEffect();
                    return;
                }
            }
            else
            {
                Package.GroundImpactEffect = string.Empty;              
            }

            //overlay
            if (OverlaySprite != null)
            {
                // The overlay and preview names are left unset when their sprites are empty,
                // rather than set to string.Empty like the three effect slots.
                Package.OverlayEffect = OverlaySprite.name;
            }

            //effect preview
            if (PreviewSprite != null)
            {
                Package.EffectPreview = PreviewSprite.name;
            }

            Package.Probability = Probability;
            Package.UnlockDefault = UnlockDefault;
            Package.Available = Available;

            //store to packages container
            effectContainer.EffectPackageList.Add(Package);

            // Saving happens only after all checks pass, so a failed add leaves the file
            // unchanged.
            SaveFile(effectContainer);

            ClearSetting();

			Debug.Log("******** Add Package: Success ********");

			SuccessEffect();

        }
        else
        {

            Debug.Log("######### Add Package Fail #########");
            Debug.Log("#Fail Messsage: PackageID is blank");

            FailEffect();
        }
    }

    /// <summary>
    /// Applies the same checks and slot rules as AddNewPackageData, but replaces the first entry
    /// whose ID matches PackageID in place, keeping its list position. The new entry is built only
    /// from the form, so a slot that is empty in the form is emptied in the saved entry, not kept
    /// from the old one.
    /// </summary>
    private void EditPackageData()
    {
        EditPackage = false;

        EffectContainer effectContainer = LoadFile();
        for (int x = 0; x < effectContainer.EffectPackageList.Count; x++)
        {
            if (effectContainer.EffectPackageList[x].ID == PackageID)
            {
                Package = new EffectPackages();
                Package.ID = PackageID; Package.PackageName = PackageName;
                //hit effect
                if (HitEffect != null)
                {
                    if (HitType != EffectType.NONE)
                    {
                        Package.hitEffect = HitEffect.name;
                        Package.hitType = HitType;
                    }
                    else
                    {

                        Debug.Log("######### Edit Package Fail #########");
                        Debug.Log("#Fail Messsage: HitType is NONE");

                        FailEffect();
                        return;
                    }
                }
                else
                {
                    Package.hitEffect = string.Empty;
                }

                //ball travel
                if (BallTravelEffect != null)
                {
                    if (BallTravelType != EffectType.NONE)
                    {
                        Package.BallTravelEffect = BallTravelEffect.name;
                        Package.BallTravelType = BallTravelType;
                    }
                    else
                    {

                        Debug.Log("######### Edit Package Fail #########");
                        Debug.Log("#Fail Messsage: BallTravelType is NONE");

                        FailEffect();
                        return;
                    }
                }
                else
                {
                    Package.BallTravelEffect = string.Empty;
                }

                //ground impact
                if (GroundImpactEffect != null)
                {
                    if (GroundImpactType != EffectType.NONE)
                    {
                        Package.GroundImpactEffect = GroundImpactEffect.name;
                        Package.GroundImpactType = GroundImpactType;
                    }
                    else
                    {

                        Debug.Log("######### Edit Package Fail #########");
                        Debug.Log("#Fail Messsage: GroundImpactType is NONE");

                        FailEffect();
                        return;
                    }
                }
                else
                {
                    Package.GroundImpactEffect = string.Empty;
                }

                //overlay
                if (OverlaySprite != null)
                {
                    Package.OverlayEffect = OverlaySprite.name;
                }

                //effect preview
                if (PreviewSprite != null)
                {
                    Package.EffectPreview = PreviewSprite.name;
                }
                else if(PreviewName != string.Empty)
                {
                    // With no preview sprite the stored name is reused, so a package whose preview
                    // sprite was not found on load keeps its EffectPreview across an edit.
                    Package.EffectPreview = PreviewName;
                }

                Package.Probability = Probability;
                Package.UnlockDefault = UnlockDefault;
                Package.Available = Available;

                effectContainer.EffectPackageList[x] = Package;

                SaveFile(effectContainer);

                ClearSetting();

				Debug.Log("******** Edit Package: Success ********");

				SuccessEffect();

                return;
            }
        }

        Debug.Log("######### Edit Package: Fail #########");
        Debug.Log("#Fail Messsage: Unable to found ID provided");

        FailEffect();
    }

    private void RemovePackageData()
    {
        RemovePackage = false;

        EffectContainer effectContainer = LoadFile();
        for (int x = 0; x < effectContainer.EffectPackageList.Count; x++)
        {
            if (effectContainer.EffectPackageList[x].ID == PackageID)
            {
                // Removal logs success but does not call SuccessEffect, so only a failed remove
                // flashes the panel.
                Debug.Log("######### Remove: Success #########");

                // Remove matches by reference the element at x, so with duplicate IDs only the
                // first match goes; returning right away avoids walking the shifted list.
                effectContainer.EffectPackageList.Remove(effectContainer.EffectPackageList[x]);

                SaveFile(effectContainer);

                ClearSetting();

                return;
            }
        }

        Debug.Log("######### Remove: Fail #########");
        Debug.Log("#Fail Messsage: Unable to found ID provided");

        FailEffect();
    }


    /// <summary>
    /// Fills every form field from package so it can then be edited or removed. The prefab fields
    /// are copied from HitEffectPrefab, BallTravelPrefab and GroundImpactPrefab as they are, and
    /// are not loaded here, so null prefabs leave those slots empty.
    /// </summary>
    public void LoadPackageData(EffectPackages package)
    {
        ClearSetting();

        Package = new EffectPackages();
        // Package ends up referring to the caller's object, not to the new one.
        Package = package;

        //heading
        PackageID = package.ID;
        PackageName = package.PackageName;
        //hit effect
        HitEffect = package.HitEffectPrefab;
        HitEffectName = package.hitEffect;
        HitType = package.hitType;
        //ball travel
        BallTravelEffect = package.BallTravelPrefab;
        BallEffectName = package.BallTravelEffect;
        BallTravelType = package.BallTravelType;
        //ground impact
        GroundImpactEffect = package.GroundImpactPrefab;
        GroundImpactName = package.GroundImpactEffect;
        GroundImpactType = package.GroundImpactType;
        //Overlay
        OverlaySprite = Resources.Load<Sprite>("UI/Overlay/"+ package.OverlayEffect);
        OverlayName = package.OverlayEffect;
        //Effect Preview
		SpriteHolder obj = Resources.Load<SpriteHolder>(EffectPreviewPath + package.EffectPreview);

        // A SpriteHolder found under UI/Effects overwrites the caller's package.PreviewSprite; if
        // none is found, whatever PreviewSprite the package already had is shown.
        if (obj != null)
        {
            package.PreviewSprite = obj.sprite;
        }
		Debug.Log("package.EffectPreview: " + package.EffectPreview);

		PreviewSprite = package.PreviewSprite;
		PreviewName = package.EffectPreview;
        //probability
        Probability = package.Probability;
        //unlock default
        UnlockDefault = package.UnlockDefault;
        //available
        Available = package.Available;
    }

    /// <summary>
    /// Each call starts its own coroutine, so with overlapping calls the first one to finish resets
    /// the panel to white.
    /// </summary>
    private void FailEffect()
    {
        Panel.color = Color.red;

        StartCoroutine(waiting(0.33f));
    }

    private void SuccessEffect()
    {
        Panel.color = Color.green;

        StartCoroutine(waiting(0.33f));
    }

    /// <summary>
    /// Runs on this component, so deactivating the GameObject before the wait ends stops it and
    /// leaves the panel colored.
    /// </summary>
    IEnumerator waiting(float time)
    {
        yield return new WaitForSeconds(time);
        Panel.color = Color.white;
    }

    #endregion

}
