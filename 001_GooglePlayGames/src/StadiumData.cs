/*
 * Holds one stadium's catalogue entry and loads its assets from Resources by name. The prefab is
 * loaded from the stadium file name on every access, while the preview and thumbnail sprites are
 * cached after their first successful load. A failed load logs and returns null. The flag is not
 * set by the constructor and stays null until SetFlagData is called.
 */
using UnityEngine;

public class StadiumData {

    public StadiumData(string stadiumID, string stadiumName, string stadiumNickName, string stadiumFileName, string stadiumFlagID, bool defaultData, float probability)
    {
        // The constructor's defaultData argument becomes the UnlockDefault flag.
        SetStadiumData(stadiumID, stadiumName, stadiumNickName, stadiumFileName, stadiumFlagID, defaultData, probability);
    }

    public string StadiumID { get { return stadiumID; } }
    public string StadiumName { get { return stadiumName; } }
    public string StadiumNickName { get { return stadiumNickName; } }
    public string StadiumFlagID { get { return stadiumFlagID; } }
    public FlagData StadiumFlag { get { return stadiumFlag; } }
    public bool UnlockDefault { get { return isUnlockDefault; } }
    public float Probability { get { return probability; } }
    public GameObject StadiumPrefab
    {
        get
        {
            // Not cached, so each access loads the prefab again and callers get null when the
            // asset is missing.
            GameObject Stadium = Resources.Load<GameObject>(stadiumPath + stadiumFileName);
            if (Stadium == null)
            {
                Debug.Log("StadiumData: Failed to load stadium prefab: " + stadiumFileName);
            }
            return Stadium;
        }
    }
    public Sprite StadiumPreview
    {
        get
        {
            if (stadiumPreview == null)
            {
                // Loads the Sprite by stadiumName, not by nickname or file name; a null result is
                // tried again on the next read.
                stadiumPreview = Resources.Load<Sprite>(stadiumPreviewPath + stadiumName);
            }
            if (stadiumPreview == null)
            {
                Debug.LogError("Team Data: Failed to load Stadium Preview Sprite: " + stadiumName);
            }
            return stadiumPreview;
        }
    }
    public Sprite StadiumThumbnail
    {
        get
        {
            if (stadiumThumbnail == null)
            {
                // Thumbnail comes from a SpriteHolder asset, unlike the preview, which loads a
                // Sprite directly; a missing holder leaves it null for the log.
                SpriteHolder sh = Resources.Load<SpriteHolder>(stadiumThumbnailPath + stadiumName);
                if (sh != null)
                {
                    stadiumThumbnail = sh.sprite;
                }
            }
            if (stadiumThumbnail == null)
            {
                Debug.LogError("Team Data: Failed to load Stadium Thumbnail Sprite: " + stadiumName);
            }
            return stadiumThumbnail;
        }
    }

    /// <summary>
    /// Replaces every catalogue field but leaves the flag and any cached sprites as they are, so
    /// sprites loaded under an earlier name are still returned.
    /// </summary>
    public void SetStadiumData(string stadiumID, string stadiumName, string stadiumNickName, string stadiumFileName, string stadiumFlagID, bool unlockDefault, float probability)
    {
        this.stadiumID = stadiumID;
        this.stadiumName = stadiumName;
        this.stadiumNickName = stadiumNickName;
        this.stadiumFileName = stadiumFileName;
        this.stadiumFlagID = stadiumFlagID;
        this.isUnlockDefault = unlockDefault;
        this.probability = probability;
    }

    public void SetFlagData(FlagData flag)
    {
        this.stadiumFlag = flag;
    }

    #region Attributes
    /// <summary>
    /// Resource folders, combined with stadiumFileName for the prefab and with stadiumName for both
    /// sprites.
    /// </summary>
    private const string stadiumPath = "Prefabs/Stadiums/";
    private const string stadiumPreviewPath = "UI/Location/";
    private const string stadiumThumbnailPath = "UI/Location/Thumbnails/";
    private string stadiumID;
    private string stadiumName;
    private string stadiumNickName;
    private string stadiumFileName;
    private string stadiumFlagID;
    private bool isUnlockDefault;
    private float probability;
    private FlagData stadiumFlag;
    private Sprite stadiumPreview;
    private Sprite stadiumThumbnail;
    #endregion
}
