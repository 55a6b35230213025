/*
 * Session-wide holder for build switches, audio group and channel names, and the choices made
 * before a match: two team slots, a stadium, two effect packages, play mode, round count and story
 * mode ID. The switches and names are compile-time constants exposed through read-only properties,
 * while the match choices are plain settable properties. Awake calls Init, which allocates the
 * two-slot team and effect arrays, so the Team and EffectPackage properties work only after Awake
 * or Init has run.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{
    #region Constant
    // Main Class
    private const string version = "v.1.4.0";
    private const int versionCode = 0;
    private const bool noAds = false;
    private const bool noGPGS = false;
    private const bool noCloudSave = true;
    private const bool noFacebook = false;
    private const bool showPromotion = false;
    // Audio Controller Channel
    private const string audioGroupBGM = "BGM";
    private const string audioGroupSFX = "SFX";
    private const string audioChannelInGame = "InGame";
    private const string audioChannelAmbient = "Ambient";
    private const string audioChannelUISFX = "UISFX";
    #endregion

    /// <summary>
    /// Two slots: index 0 backs Team1 and index 1 backs Team2. They are allocated by Init, not at
    /// declaration.
    /// </summary>
    private TeamData[] teamData;
    private StadiumData stadiumData;
    /// <summary>
    /// Same two-slot layout as teamData, backing EffectPackage1 and EffectPackage2.
    /// </summary>
    private EffectPackages[] effectPackage;
    private int gameWinCounts;
    /// <summary>
    /// Fixed promotion window, exposed read-only through StartPromotionDate and EndPromotionDate.
    /// </summary>
    private System.DateTime startPromotionDate = new System.DateTime(2016, 8, 5, 0, 0, 0);
    private System.DateTime endPromotionDate = new System.DateTime(2016, 8, 20, 0, 0, 0);
    private MenuPage currentMenuPage;
    // Keep GamePlayMode value for checking game mode
    private GamePlayMode gamePlayMode;
    // this is a default game round mode
    private int gameRoundMode = 3;
    private int storyModeID;

    #region Properties
    public string Version
    {
        get {
            return version;
        }
    }
    public int VersionCode
    {
        get {
            return versionCode;
        }
    }
    public bool NoAds
    {
        get {
            return noAds;
        }
    }
    public bool NoGPGS
    {
        get {
            return noGPGS;
        }
    }
    public bool NoCloudSave
    {
        get {
            return noCloudSave;
        }
    }
    public bool NoFacebook
    {
        get {
            return noFacebook;
        }
    }
    public bool ShowPromotion
    {
        get {
            return showPromotion;
        }
    }
    public System.DateTime StartPromotionDate
    {
        get {
            return startPromotionDate;
        }
    }
    public System.DateTime EndPromotionDate
    {
        get {
            return endPromotionDate;
        }
    }
    /// <summary>
    /// The getter logs an error but still returns null when the slot is empty, and the setter
    /// accepts null, which clears the selection; the other match-choice getters below follow the
    /// same pattern.
    /// </summary>
    public TeamData Team1
    {
        get {
            if (teamData[0] == null)
            {
                Debug.LogError("GameDataManager: No Team1 data was selected");
            }
            return teamData[0];
        }
        set {
            teamData[0] = value;
        }
    }
    public TeamData Team2
    {
        get {
            if (teamData[1] == null)
            {
                Debug.LogError("GameDataManager: No Team2 data was selected");
            }
            return teamData[1];
        }
        set {
            teamData[1] = value;
        }
    }
    public StadiumData Stadium
    {
        get {
            if (stadiumData == null)
            {
                Debug.LogError("GameDataManager: No stadium data was selected");
            }
            return stadiumData;
        }
        set {
            stadiumData = value;
        }
    }
    public EffectPackages EffectPackage1
    {
        get {
            if (effectPackage[0] == null)
            {
                Debug.LogError("GameDataManager: No effect package 1 data was selected");
            }
            return effectPackage[0];
        }
        set {
            effectPackage[0] = value;
        }
    }
    public EffectPackages EffectPackage2
    {
        get {
            if (effectPackage[1] == null)
            {
                Debug.LogError("GameDataManager: No effect package 2 data was selected");
            }
            return effectPackage[1];
        }
        set {
            effectPackage[1] = value;
        }
    }
    public int GameWinCounts
    {
        get {
            return gameWinCounts;
        }
        set {
            gameWinCounts = value;
        }
    }
    public MenuPage CurrentMenuPage
    {
        get {
            return currentMenuPage;
        }
        set {
            currentMenuPage = value;
        }
    }
    /// <summary>
    /// Starts at 3, equal to DefaultGameRoundMode, and accepts any int without a range check.
    /// </summary>
    public int GameRoundMode
    {
        get {
            return gameRoundMode;
        }
        set {
            gameRoundMode = value;
        }
    }
    /// <summary>
    /// Always returns the literal 3 and does not follow later changes to GameRoundMode, so it can
    /// serve as a reset value for that field.
    /// </summary>
    public int DefaultGameRoundMode
    {
        get {
            return 3;
        }
    }
    public GamePlayMode GamePlayMode
    {
        get {
            return gamePlayMode;
        }
        set {
            gamePlayMode = value;
        }
    }
    public int StoryModeID
    {
        get {
            return storyModeID;
        }
        set {
            storyModeID = value;
        }
    }

    #region Channel
    public string AudioGroupBGM
    {
        get {
            return audioGroupBGM;
        }
    }
    public string AudioGroupSFX
    {
        get {
            return audioGroupSFX;
        }
    }
    public string AudioChannelInGame
    {
        get {
            return audioChannelInGame;
        }
    }
    public string AudioChannelAmbient
    {
        get {
            return audioChannelAmbient;
        }
    }
    public string AudioChannelUISFX
    {
        get {
            return audioChannelUISFX;
        }
    }
    #endregion

    #endregion

    public void Awake()
    {
        Init();
    }

    /// <summary>
    /// Replaces both arrays with empty two-slot ones, so calling it again drops any selected teams
    /// and effect packages; the stadium, mode, round count and win count are left as they were.
    /// </summary>
    public void Init()
    {
        teamData = new TeamData[2];
        effectPackage = new EffectPackages[2];
    }
}
