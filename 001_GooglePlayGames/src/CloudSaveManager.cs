/*
 * Keeps the player's local progress and settings in step with a Google Play Games saved-game file,
 * and settles differences between the local and cloud copies. A persistent singleton MonoBehaviour
 * shares one GameDataWrapper with GameDataManager. A pull authenticates, loads the most recent
 * cloud save, compares it with local data and then applies it, keeps local data or prompts the
 * player. A push commits the wrapper as JSON bytes. Each pull or push runs as a coroutine that
 * moves forward one step per frame, and only when an asynchronous callback allows it. The cached
 * savedMetadata links the phases: a push is refused until a load has stored it, and pause and
 * resume reuse it.
 */
using UnityEngine;
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Boomlagoon.JSON;
using Galretix.Framework.Util;
using LitJson;
using Galretix.Framework.Data;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// Only one instance is kept: Awake destroys any later copy, and the Instance getter builds one
/// from a Resources prefab when none exists yet.
/// </summary>
public class CloudSaveManager : MonoBehaviour
{
    private enum MergeStrategy
    {
        Ours,
        Theirs,
        Default
    }

    /// <summary>
    /// Result of IsConflicting. Step 3 of the PullFromRemote coroutine branches on it to decide
    /// between taking remote data automatically, keeping local data, or asking the player.
    /// </summary>
    private enum ConflictStatus
    {
        NONE,
        GAME_PROGRESS,
        WRONG_OWNERSHIP,
        VERSION_MISMATCH,
        TIMESTAMP
    }

    /// <summary>
    /// Envelope written to and read from the cloud file: a top-level VersionCode plus the progress
    /// and config objects. ToJson writes it through LitJson, and Deserialize reads it back field by
    /// field.
    /// </summary>
    public class GameDataWrapper
    {
        /// <summary>
        /// Save-format version. Init stamps it with GameDataManager.Version, and IsConflicting
        /// treats a remote value above the local one as a version mismatch that blocks syncing.
        /// </summary>
        public int VersionCode;
        public GameProgress GameProgress;
        public GameConfig GameConfig;

        /// <summary>
        /// Starts from fresh default objects, so Deserialize only has to fill the fields found in
        /// the JSON and every absent section keeps its defaults.
        /// </summary>
        public GameDataWrapper()
        {
            GameProgress = new GameProgress();
            GameConfig = new GameConfig();
        }

        /// <summary>
        /// Makes this wrapper's data the live game state. It migrates old data, copies it into
        /// GameDataManager's objects, rebinds the wrapper to those same objects, refreshes the coin
        /// display and saves locally. PullFromRemote calls it whenever remote data is chosen.
        /// </summary>
        public void Apply()
        {
            // Migration runs before Overwrite so the manager receives data in the current layout.
            // A VersionCode equal to or above Version passes through unchanged.
            if (GameProgress.VersionCode < GameProgress.Version)
            {
                GameProgress.UpgradeData(GameProgress.VersionCode, GameProgress.Version);
            }

            if (GameConfig.VersionCode < GameConfig.Version)
            {
                GameConfig.UpgradeData(GameConfig.VersionCode, GameConfig.Version);
            }

            Singleton<GameDataManager>.Instance.GameProgress.Overwrite(GameProgress);
            Singleton<GameDataManager>.Instance.GameConfig.Overwrite(GameConfig);

            // After this rebinding the wrapper and GameDataManager share the same objects, so any
            // later change made through the manager is exactly what the next ToJson call
            // serializes.
            GameProgress = Singleton<GameDataManager>.Instance.GameProgress;
            GameConfig = Singleton<GameDataManager>.Instance.GameConfig;

            // The coin display is reset to the applied coin total before both objects are
            // persisted locally.
            CoinUISystem.Instance.ResetCoinValue(GameProgress.Coins);

            Singleton<GameDataManager>.Instance.Save();
        }

        /// <summary>
        /// Depends on the exporters that Init registers, so that ItemProgressData and
        /// TryOutProgressData are written as plain key-value objects that Deserialize can walk.
        /// </summary>
        public string ToJson()
        {
            return JsonMapper.ToJson(this);
        }

        /// <summary>
        /// Rebuilds a wrapper from cloud JSON by reading each known field by name into
        /// default-initialized objects. A missing GameProgress or GameConfig section leaves that
        /// part at its constructor defaults.
        /// </summary>
        public static GameDataWrapper Deserialize(string json)
        {
            GameDataWrapper result = new GameDataWrapper();

            JSONObject node = JSONObject.Parse(json);
            result.VersionCode = (int)node.GetNumber("VersionCode");

            if (node.ContainsKey("GameProgress"))
            {
                JSONObject gameProgressNode = node["GameProgress"].Obj;
                result.GameProgress.VersionCode = (int)gameProgressNode.GetNumber("VersionCode");
                result.GameProgress.Coins = (int)gameProgressNode.GetNumber("Coins");
                result.GameProgress.LastDailyRewardTime = gameProgressNode.GetString("LastDailyRewardTime");
                result.GameProgress.OwnerID = gameProgressNode.GetString("OwnerID");
                result.GameProgress.FirstStartPlay = gameProgressNode.GetBoolean("FirstStartPlay");
                result.GameProgress.LastModifiedTimestamp = gameProgressNode.GetString("LastModifiedTimestamp");
                result.GameProgress.LastPromotionTimestamp = gameProgressNode.GetString("LastPromotionTimestamp");
                result.GameProgress.CreatedTimestamp = gameProgressNode.GetString("CreatedTimestamp");
                result.GameProgress.UnlockPiecesCount = gameProgressNode.GetArray("UnlockPiecesCount").Select(o => (int)o.Number).ToArray();
                result.GameProgress.UnlockItemsCount = gameProgressNode.GetArray("UnlockItemsCount").Select(o => (int)o.Number).ToArray();
                result.GameProgress.TotalItemsCount = gameProgressNode.GetArray("TotalItemsCount").Select(o => (int)o.Number).ToArray();

                // ItemProgress entries are merged into the default dictionaries, not replaced. For
                // example, with 5 default entries and 7 in the JSON, only the first 5 are copied;
                // with 3 in the JSON, entries 3 and 4 keep their defaults. Default keys that are
                // absent from the JSON stay in place.
                JSONArray itemProgressDataArray = gameProgressNode.GetArray("ItemProgress");

                for (int i = 0; i < Mathf.Min(result.GameProgress.ItemProgress.Count, itemProgressDataArray.Length); i++)
                {
                    JSONObject itemProgressNode = itemProgressDataArray[i].Obj;
                    foreach (KeyValuePair<string, JSONValue> itemProgress in itemProgressNode)
                    {
                        result.GameProgress.ItemProgress[i][itemProgress.Key] = (int)itemProgress.Value.Number;
                    }
                }

                // A missing TryOutProgress object produces an empty TryOutProgressData. Each entry
                // that is present rebuilds a TryOutData from its Durations and Ticks fields.
                JSONObject tryOutProgressNode = gameProgressNode.GetObject("TryOutProgress");
                TryOutProgressData tryOutProgresData = new TryOutProgressData();
                if (tryOutProgressNode != null)
                {
                    foreach (KeyValuePair<string, JSONValue> tryOutProgress in tryOutProgressNode)
                    {
                        TryOutData tryOutData = new TryOutData();

                        JSONObject tryOutDataNode = tryOutProgress.Value.Obj;
                        tryOutData.Durations = tryOutDataNode.GetNumber("Durations");
                        tryOutData.Ticks = (long)tryOutDataNode.GetNumber("Ticks");

                        tryOutProgresData[tryOutProgress.Key] = tryOutData;
                    }
                }
                result.GameProgress.TryOutProgress = tryOutProgresData;

                result.GameProgress.LeaderBoardAccumulativeScore = (int)gameProgressNode.GetNumber("LeaderBoardAccumulativeScore");
                result.GameProgress.CustomizeTeamMembers = gameProgressNode.GetArray("CustomizeTeamMembers").Select(o => o.Str).ToArray();

                // The two-dimensional stats array is stored flat, row by row. With 3 members and 4
                // stats the JSON holds 12 numbers, and stat [1,2] is read from index 1*4+2 = 6.
                JSONArray customizeTeamStatsNode = gameProgressNode.GetArray("CustomizeTeamStats");
                int total_members = result.GameProgress.CustomizeTeamStats.GetLength(0);
                int total_stats = result.GameProgress.CustomizeTeamStats.GetLength(1);

                // Any length mismatch skips the whole copy, so every stat keeps its default rather
                // than being partly filled.
                if ((total_members * total_stats) == customizeTeamStatsNode.Length)
                {
                    for (int x = 0; x < total_members; x++)
                    {
                        for (int y = 0; y < total_stats; y++)
                        {
                            result.GameProgress.CustomizeTeamStats[x, y] = (int)customizeTeamStatsNode[(x * total_stats) + y].Number;
                        }
                    }
                }

                result.GameProgress.CustomizeTeamCountry = gameProgressNode.GetString("CustomizeTeamCountry");
                result.GameProgress.CustomizeBallEffect = gameProgressNode.GetString("CustomizeBallEffect");
                result.GameProgress.SkillPoints = (int)gameProgressNode.GetNumber("SkillPoints");
                result.GameProgress.ClearStoryMode = gameProgressNode.GetBoolean("ClearStoryMode");
                result.GameProgress.ClearStoryModeCount = (int)gameProgressNode.GetNumber("ClearStoryModeCount");
                result.GameProgress.CurrentStayEvent = (int)gameProgressNode.GetNumber("CurrentStayEvent");
                result.GameProgress.CurrentStayRegion = (int)gameProgressNode.GetNumber("CurrentStayRegion");
                result.GameProgress.StoryProgress = gameProgressNode.GetArray("StoryProgress").Select(o => (int)o.Number).ToList();
                result.GameProgress.LastUnlockedEvent = (int)gameProgressNode.GetNumber("LastUnlockedEvent");
                result.GameProgress.SeenSkillPoint = gameProgressNode.GetBoolean("SeenSkillPoint");
            }

            if (node.ContainsKey("GameConfig"))
            {
                JSONObject gameConfigNode = node["GameConfig"].Obj;
                result.GameConfig.VersionCode = (int)gameConfigNode.GetNumber("VersionCode");
                result.GameConfig.BGMOn = gameConfigNode.GetBoolean("BGMOn");
                result.GameConfig.SFXOn = gameConfigNode.GetBoolean("SFXOn");
                result.GameConfig.ShowCharacterInfo = gameConfigNode.GetBoolean("ShowCharacterInfo");
                result.GameConfig.FirstPlayPrompt = gameConfigNode.GetBoolean("FirstPlayPrompt");
                result.GameConfig.RatingPrompt = (int)gameConfigNode.GetNumber("RatingPrompt");
            }

            return result;
        }
    }

    /// <summary>
    /// Resources path of the prefab that the Instance getter instantiates when no manager exists
    /// yet.
    /// </summary>
    private const string prefabPath = "Prefabs/UI/CloudSaveUISystem";
    /// <summary>
    /// Cloud file name used when no savedMetadata is cached, both for the first save created in the
    /// cloud and for commits made before any load.
    /// </summary>
    private const string DEFAULT_FILENAME = "rollspike_save";
    /// <summary>
    /// Seconds a suspension may last before a resume forces a network pull instead of simply
    /// reopening the cached save.
    /// </summary>
    private const float SUSPENSION_CLOUD_EXPIRATION_DURATION = 1800f;
    /// <summary>
    /// Exact format in which LastModifiedTimestamp strings are parsed when PullFromRemote compares
    /// local and remote modification times.
    /// </summary>
    private const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// Instantiating the prefab runs Awake at once, which registers the instance and calls Init.
    /// The getter then returns the new object's component directly.
    /// </summary>
    public static CloudSaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                var container = Instantiate(Resources.Load(prefabPath) as GameObject);
                return container.GetComponent<CloudSaveManager>();
            }

            return instance;
        }
    }

    private static CloudSaveManager instance = null;
    private static bool authenticateOnInit = true;

    /// <summary>
    /// Set once Init has completed. It stays false when GPGS or cloud save is disabled, and the
    /// debug GUI uses it to grey out its buttons.
    /// </summary>
    private bool isInit = false;
    private bool isVerbose = false;
    /// <summary>
    /// Gates the commit in OnApplicationPause. While it is false, a pause only records
    /// lastSuspensionTime.
    /// </summary>
    private bool autoSaveOnSuspension = false;

    private System.Action<GameProgress> OnSaveLoaded;
    /// <summary>
    /// Metadata of the cloud save last opened or committed. A non-null value is the condition for
    /// PushToRemote, for the pause and resume handling, and for HadSuccessfullyCloudSynced.
    /// </summary>
    private ISavedGameMetadata savedMetadata = null;
    /// <summary>
    /// Wrapper that every commit serializes. After Init, or after Apply, its objects are the ones
    /// GameDataManager holds.
    /// </summary>
    private GameDataWrapper gameData;

    /// <summary>
    /// The realtimeSinceStartup value at the last successful commit. Its difference from the
    /// current time is added to the played time. Because it starts at 0, the first commit adds the
    /// whole session so far.
    /// </summary>
    private float lastSavedTime = 0;
    /// <summary>
    /// Time of the last recorded suspension. The resume branch compares it against
    /// SUSPENSION_CLOUD_EXPIRATION_DURATION.
    /// </summary>
    private float lastSuspensionTime = 0;
    /// <summary>
    /// True while a push or pull coroutine runs. OnApplicationPause checks it and skips implicit
    /// saving or refreshing meanwhile.
    /// </summary>
    private bool isProcessing = false;
    /// <summary>
    /// Enables the OnGUI sign-in and save-UI buttons.
    /// </summary>
    private bool debugGUIEnabled = false;

    /// <summary>
    /// Canvas that hosts every MessageBox this class shows.
    /// </summary>
    [SerializeField] private Canvas canvas;
    /// <summary>
    /// Runs non-silent push, pull and login coroutines through its Process method, instead of
    /// StartCoroutine.
    /// </summary>
    [SerializeField] private ConnectingDialogManager connectingDialogManager;
    /// <summary>
    /// Shows the local-versus-remote choice and reports the result as a useLocal flag.
    /// </summary>
    [SerializeField] private ConflictDialogManager conflictDialogManager;

    /// <summary>
    /// Messages with isCore set are always logged. All others appear only when isVerbose is true.
    /// </summary>
    private void Log(string message, bool isCore = false)
    {
        if (!isCore && !isVerbose)
        {
            return;
        }

        Debug.Log("[CloudSaveManager] " + message);
    }

    /// <summary>
    /// The first instance survives scene loads and initializes itself. Any later copy destroys its
    /// own GameObject before doing anything else.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
        instance = this.GetComponent<CloudSaveManager>();

        Init();
    }

    /// <summary>
    /// LitJson exporter that writes each key of the item progress collection as a JSON property
    /// holding its value. Deserialize reads these values back as numbers.
    /// </summary>
    private static void ItemProgressDataExporter(ItemProgressData value, JsonWriter writer)
    {
        writer.WriteObjectStart();

        foreach (string key in value.Keys)
        {
            writer.WritePropertyName(key);
            writer.Write(value[key]);
        }

        writer.WriteObjectEnd();
    }

    /// <summary>
    /// LitJson exporter that writes each key as a property and hands the TryOutData value back to
    /// JsonMapper for reflection-based serialization. Deserialize later reads Durations and Ticks
    /// from each entry.
    /// </summary>
    private static void TryOutProgressDataExporter(TryOutProgressData value, JsonWriter writer)
    {
        writer.WriteObjectStart();

        foreach (string key in value.Keys)
        {
            writer.WritePropertyName(key);
            JsonMapper.ToJson(value[key], writer);
        }

        writer.WriteObjectEnd();
    }

    /// <summary>
    /// Prepares the shared wrapper once. It returns early, leaving isInit false and gameData null,
    /// when GPGS or cloud save is disabled. The public pull and push entry points check the same
    /// two flags before touching gameData.
    /// </summary>
    public void Init()
    {
        if (isInit)
        {
            return;
        }

        if (Singleton<GameDataManager>.Instance.GameData.NoGPGS)
        {
            return;
        }

        if (Singleton<GameDataManager>.Instance.GameData.NoCloudSave)
        {
            return;
        }

        // Registration must happen before the first ToJson call; commits serialize gameData
        // through these exporters.
        JsonMapper.RegisterExporter<ItemProgressData>(ItemProgressDataExporter);
        JsonMapper.RegisterExporter<TryOutProgressData>(TryOutProgressDataExporter);

        // The wrapper points at GameDataManager's live objects rather than copies, so every push
        // sends the current in-game state without needing a refresh.
        gameData = new GameDataWrapper();
        gameData.VersionCode = GameDataManager.Version;
        gameData.GameProgress = Singleton<GameDataManager>.Instance.GameProgress;
        gameData.GameConfig = Singleton<GameDataManager>.Instance.GameConfig;

        isInit = true;
    }

    /// <summary>
    /// True once a save has been opened, loaded or committed. During conflict resolution in
    /// PullFromRemote savedMetadata is held back as null, so this reads false until the player
    /// decides.
    /// </summary>
    public bool HadSuccessfullyCloudSynced
    {
        get
        {
            return (savedMetadata != null);
        }
    }

    /// <summary>
    /// Debug controls, drawn only when debugGUIEnabled is true: one button toggles sign-in, the
    /// other opens the platform's saved-game picker.
    /// </summary>
    private void OnGUI()
    {
        if (!debugGUIEnabled)
        {
            return;
        }

        // Greys out both buttons until Init has run.
        GUI.enabled = isInit;
        if (GUI.Button(new Rect(20, 20, 150, 50), (Singleton<GoogleLoginManager>.Instance.IsAuthenticated ? "Sign Out" : "Sign In")))
        {
            if (Singleton<GoogleLoginManager>.Instance.IsAuthenticated)
            {
                Singleton<GoogleLoginManager>.Instance.SignOut(true);
            }
            else
            {
                // Sign-in is done through a full, non-silent pull, whose first step authenticates.
                PullFromRemote(false, false);
            }
        }

        if (GUI.Button(new Rect(20, 80, 150, 50), "Show UI"))
        {
            ShowSaveSystemUI();
        }
    }

    /// <summary>
    /// Decides whether remote data differs from local data in a way that needs resolving. It
    /// checks, in order, a newer remote VersionCode, then coin totals, then the ItemProgress
    /// entries. No other field is compared, so saves that differ only elsewhere count as no
    /// conflict, and the pull then applies the remote copy.
    /// </summary>
    private bool IsConflicting(GameDataWrapper original, GameDataWrapper other, out ConflictStatus conflictStatus)
    {
        Log("original coin: " + original.GameProgress.Coins);
        Log("other coin: " + other.GameProgress.Coins);
        Log("original owner: " + original.GameProgress.OwnerID);
        Log("other owner: " + other.GameProgress.OwnerID);

        bool isConflict = false;
        conflictStatus = ConflictStatus.NONE;

        // Only a remote version above the local one counts here. A local version that is higher
        // passes on to the progress checks.
        if (original.VersionCode < other.VersionCode)
        {
            conflictStatus = ConflictStatus.VERSION_MISMATCH;
            isConflict = true;
        }
        else if (original.GameProgress.Coins != other.GameProgress.Coins)
        {
            conflictStatus = ConflictStatus.GAME_PROGRESS;
            isConflict = true;
        }
        else if (original.GameProgress.ItemProgress.Count != other.GameProgress.ItemProgress.Count)
        {
            conflictStatus = ConflictStatus.GAME_PROGRESS;
            isConflict = true;
        }

        else
        {
            // Set when any ItemProgress entry differs. For example, with equal coins and entry 0
            // being {a:1} locally and {a:2} remotely, it becomes true and the result is
            // GAME_PROGRESS.
            bool itemProgressMethod_1 = false;
            for (int i = 0; i < Mathf.Min(original.GameProgress.ItemProgress.Count, other.GameProgress.ItemProgress.Count); i++)
            {
                if (itemProgressMethod_1)
                {
                    break;
                }

                // Comparing key counts first means the key-by-key loop only has to look for local
                // keys missing remotely; with equal counts, that also catches extra remote keys.
                if (original.GameProgress.ItemProgress[i].Keys.Count != other.GameProgress.ItemProgress[i].Keys.Count)
                {
                    itemProgressMethod_1 = true;
                    break;
                }

                foreach (string key in original.GameProgress.ItemProgress[i].Keys)
                {
                    if (!other.GameProgress.ItemProgress[i].ContainsKey(key))
                    {
                        itemProgressMethod_1 = true;
                        break;
                    }
                    else if (original.GameProgress.ItemProgress[i][key] != other.GameProgress.ItemProgress[i][key])
                    {
                        itemProgressMethod_1 = true;
                        break;
                    }
                }
            }

            if (itemProgressMethod_1)
            {
                conflictStatus = ConflictStatus.GAME_PROGRESS;
                isConflict = true;
            }
        }

        return isConflict;
    }

    /// <summary>
    /// Public pull entry. When GPGS or cloud save is disabled the callback receives (false, false)
    /// at once. Otherwise the coroutine runs directly when silent, or through the connecting
    /// dialog. The callback reports success and whether remote data was applied.
    /// </summary>
    public void PullFromRemote(bool forceNetwork = false, bool silent = false, System.Action<bool, bool> callback = null)
    {
        if (Singleton<GameDataManager>.Instance.GameData.NoGPGS)
        {
            if (callback != null)
            {
                callback(false, false);
            }
            return;
        }

        if (Singleton<GameDataManager>.Instance.GameData.NoCloudSave)
        {
            if (callback != null)
            {
                callback(false, false);
            }
            return;
        }

        if (silent)
        {
            StartCoroutine(PullFromRemote(forceNetwork, callback));
        }
        else
        {
            connectingDialogManager.Process(PullFromRemote(forceNetwork, callback));
        }
    }

    /// <summary>
    /// Public push entry. It refuses, calling back with false, when GPGS or cloud save is disabled
    /// or when no save has been opened yet. A successful pull or load must come first.
    /// </summary>
    public void PushToRemote(bool silent = false, System.Action<bool> callback = null)
    {
        if (Singleton<GameDataManager>.Instance.GameData.NoGPGS)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        if (Singleton<GameDataManager>.Instance.GameData.NoCloudSave)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        // savedMetadata is null until a pull has loaded or created a cloud save, and during pull
        // conflict resolution. Both cases end here.
        if (savedMetadata == null)
        {
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        if (silent)
        {
            StartCoroutine(PushToRemote(callback));
        }
        else
        {
            connectingDialogManager.Process(PushToRemote(callback));
        }
    }

    /// <summary>
    /// Runs only the authentication step, always through the connecting dialog, without touching
    /// cloud data.
    /// </summary>
    public void LoginWithouCloudSave(Action<bool> callback = null)
    {
        connectingDialogManager.Process(LoginWithoutCloudSave(callback));
    }

    /// <summary>
    /// Step machine with a single real step. Successful authentication lets step reach 2, which
    /// equals stepCount and ends the loop with success. A failure stops the loop at step 1 and
    /// reports false.
    /// </summary>
    IEnumerator LoginWithoutCloudSave(Action<bool> callback)
    {
        int stepCount = 2;
        int step = 0;
        bool doStep = true;
        bool isRunning = true;

        do
        {
            yield return null;

            if (!doStep)
            {
                continue;
            }

            ++step;
            doStep = false;

            switch (step)
            {
                case 1:
                {
                    Singleton<GoogleLoginManager>.Instance.Authenticate(delegate (bool loginSuccess)
                    {
                        doStep = loginSuccess;
                        isRunning = loginSuccess;
                    });
                    break;
                }
            }
        }
        while (isRunning && step < stepCount);

        if (callback != null)
        {
            callback(step == stepCount);
        }
    }

    /// <summary>
    /// Commits local data to the cloud as a step machine. Each frame it yields, then advances only
    /// if a callback has set doStep. Callbacks abort by clearing isRunning. Success means step
    /// reached stepCount: for example, authentication 1, save 2, then an empty step 3 that ends the
    /// loop.
    /// </summary>
    IEnumerator PushToRemote(System.Action<bool> callback)
    {
        isProcessing = true;

        int stepCount = 3;
        int step = 0;
        bool doStep = true;
        bool isRunning = true;

        do
        {
            yield return null;

            if (!doStep)
            {
                continue;
            }

            ++step;
            doStep = false;

            switch (step)
            {
                case 1:
                {
                    // An unauthenticated player is re-authenticated only if they did not sign out
                    // on purpose. Otherwise the push stops at step 1 and reports false.
                    if (!Singleton<GoogleLoginManager>.Instance.IsAuthenticated)
                    {
                        if (!Singleton<GoogleLoginManager>.Instance.WasVoluntarySignOut)
                        {
                            Singleton<GoogleLoginManager>.Instance.Authenticate(delegate (bool loginSuccess)
                            {
                                doStep = loginSuccess;
                                isRunning = loginSuccess;
                            });
                        }
                        else
                        {
                            isRunning = false;
                        }
                    }
                    else
                    {
                        // Already authenticated, so no callback is needed and the next frame moves
                        // straight to saving.
                        doStep = true;
                    }
                    break;
                }
                case 2:
                {
                    // SaveGame reports the commit status. A failure stops the loop at step 2.
                    SaveGame(delegate (SavedGameRequestStatus status)
                    {
                        doStep = (status == SavedGameRequestStatus.Success);
                        isRunning = (status == SavedGameRequestStatus.Success);
                    });
                    break;
                }
                default:
                {
                    break;
                }
            }
        }
        while (isRunning && step < stepCount);

        // Cleared before the callback so that a callback starting another push or pull is not
        // blocked by the pause handler's busy check.
        isProcessing = false;

        if (callback != null)
        {
            callback(step == stepCount);
        }
    }

    /// <summary>
    /// Pulls the most recent cloud save in four steps: authenticate, load, resolve against local
    /// data, then an empty step 4 that marks success. Dialog answers that go back set step one
    /// lower and doStep true, which replays step 3 and shows the choice again.
    /// </summary>
    IEnumerator PullFromRemote(bool forceNetwork, System.Action<bool, bool> callback)
    {
        isProcessing = true;

        int stepCount = 4;
        int step = 0;
        bool doStep = true;
        bool isRunning = true;

        GameDataWrapper remoteGameData = null;
        // Set whenever remote data was applied through Apply, so the caller can reload the menu
        // with the new state.
        bool requireReboot = false;

        do
        {
            yield return null;

            if (!doStep)
            {
                continue;
            }

            ++step;
            doStep = false;

            switch (step)
            {
                case 1:
                {
                    // Authentication failure clears isRunning, and the pull reports false without
                    // loading.
                    Singleton<GoogleLoginManager>.Instance.Authenticate(delegate (bool loginSuccess)
                    {
                        Log("login : " + loginSuccess, true);
                        doStep = loginSuccess;
                        isRunning = loginSuccess;
                    });

                    break;
                }
                case 2:
                {
                    Log("loading saved games...", true);
                    // The loaded wrapper is kept in remoteGameData for step 3. A load failure
                    // aborts the pull.
                    LoadSavedGame(forceNetwork, delegate (bool loadSuccess, GameDataWrapper loadedGameData)
                    {
                        doStep = loadSuccess;
                        isRunning = loadSuccess;

                        if (loadSuccess)
                        {
                            Log("successfully loaded saved game!", true);

                            remoteGameData = loadedGameData;
                        }
                        else
                        {
                            // Signout to retain latest game progress
                            Singleton<GoogleLoginManager>.Instance.SignOut(false);
                        }
                    });

                    break;
                }
                case 3:
                {
                    ConflictStatus conflictStatus;
                    // remoteGameData is set here because step 3 only runs after a successful load.
                    if (IsConflicting(gameData, remoteGameData, out conflictStatus))
                    {
                        // While the player decides, savedMetadata is held back as null so that
                        // PushToRemote refuses to overwrite the cloud. Each resolution path that
                        // ends the decision puts it back.
                        var hostageGameData = savedMetadata;
                        savedMetadata = null;

                        Log("conflict detected in saved games - [" + conflictStatus + "]", true);
                        // A newer remote save version ends the pull without applying anything.
                        // Every answer, including back navigation, clears isRunning, and
                        // savedMetadata stays null, so pushes keep being refused.
                        if (conflictStatus == ConflictStatus.VERSION_MISMATCH)
                        {
                            Singleton<GoogleLoginManager>.Instance.SignOut(false);

                            // The yes answer opens the store page. The no answer asks for
                            // confirmation in a second dialog before the pull ends.
                            MessageEvent e = MessageBox.ShowMessageYesNo(
                                                 canvas,
                                                 "New Updates",
                                                 "A new update is available.\nPlease get the latest update to enjoy RollSpike",
                                                 delegate (MessageEvent y_event)
                            {
                                Application.OpenURL(
                                    "market://details?id=com.example.rollspike");

                                isRunning = false;

                                MessageBox.Close(y_event);
                                Singleton<BackNavigation>.Instance.RemoveEvent();
                            }, delegate (MessageEvent n_event)
                            {
                                MessageBox.Close(n_event);
                                Singleton<BackNavigation>.Instance.RemoveEvent();

                                /* Ask for confirmation */
                                MessageEvent warning_e = MessageBox.ShowMessageYesNo(
                                                             canvas,
                                                             "Warning",
                                                             "Wait! Your progress will not be synced online if the game is not updated.\nAre you sure you want to play without updating the game?",
                                                             delegate (MessageEvent warning_y_event)
                                {
                                    isRunning = false;

                                    MessageBox.Close(warning_y_event);
                                    Singleton<BackNavigation>.Instance.RemoveEvent();
                                },
                                delegate (MessageEvent warning_n_event)
                                {
                                    Application.OpenURL(
                                        "market://details?id=com.example.rollspike");

                                    isRunning = false;

                                    MessageBox.Close(warning_n_event);
                                    Singleton<BackNavigation>.Instance.RemoveEvent();
                                });

                                // Back navigation on the confirmation dialog ends the pull just
                                // like an answer, and unregisters itself.
                                Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                                {
                                    isRunning = false;

                                    MessageBox.Close(warning_e);
                                    Singleton<BackNavigation>.Instance.RemoveEvent();
                                });
                            });

                            // Each dialog registers a back handler that behaves like dismissing
                            // it. Every close calls RemoveEvent to pop that handler again.
                            Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                            {
                                isRunning = false;

                                MessageBox.Close(e);
                                Singleton<BackNavigation>.Instance.RemoveEvent();
                            });
                        }
                        else if (conflictStatus == ConflictStatus.WRONG_OWNERSHIP)
                        {
                            conflictDialogManager.ShowDialog(gameData.GameProgress, remoteGameData.GameProgress, delegate (bool useLocal)
                            {
                                savedMetadata = hostageGameData;
                                if (useLocal)
                                {
                                    Log("player chose to retain local data which he/she does not own - signing out", true);

                                    Singleton<GoogleLoginManager>.Instance.SignOut(true);

                                    doStep = true;
                                }
                                else
                                {
                                    MessageEvent warning_e = MessageBox.ShowMessageYesNo(
                                                         canvas,
                                                         "Warning",
                                                         "This action will overwrite your current game progress!\nProceed anyway?",
                                                         delegate (MessageEvent warning_y_event)
                                    {
                                        MessageBox.Close(warning_y_event);
                                        Singleton<BackNavigation>.Instance.RemoveEvent();

                                        gameData = remoteGameData;
                                        gameData.Apply();

                                        doStep = true;
                                        requireReboot = true;
                                    },
                                    delegate (MessageEvent warning_n_event)
                                    {
                                        step--;
                                        doStep = true;

                                        MessageBox.Close(warning_n_event);
                                        Singleton<BackNavigation>.Instance.RemoveEvent();
                                    });

                                    Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                                    {
                                        step--;
                                        doStep = true;

                                        MessageBox.Close(warning_e);
                                        Singleton<BackNavigation>.Instance.RemoveEvent();
                                    });
                                }
                            });
                        }
                        else if (conflictStatus == ConflictStatus.GAME_PROGRESS)
                        {
                            // Progress conflicts are settled in this order: different creation
                            // times, then missing modification times, then a comparison of the
                            // parsed modification times.
                            Log("original creation timestamp: " + gameData.GameProgress.CreatedTimestamp);
                            Log("other creation timestamp: " + remoteGameData.GameProgress.CreatedTimestamp);

                            // Different creation timestamps mean the two saves began separately.
                            // An untouched local save, whose LastModifiedTimestamp still equals
                            // CreatedTimestamp, is replaced silently. Otherwise the player
                            // chooses.
                            if (gameData.GameProgress.CreatedTimestamp != remoteGameData.GameProgress.CreatedTimestamp)
                            {
                                /* Case 1: Zero local progress detected */
                                if (gameData.GameProgress.LastModifiedTimestamp == gameData.GameProgress.CreatedTimestamp)
                                {
                                    Log("zero local progress detected - selecting remote data", true);

                                    // Remote data is adopted without asking, and a reboot is
                                    // requested so the menu reloads with it.
                                    savedMetadata = hostageGameData;

                                    requireReboot = true;

                                    /* Update local data with received from remote */
                                    gameData = remoteGameData;
                                    gameData.Apply();

                                    doStep = true;
                                }
                                else
                                {
                                    Log("different game save creation time - prompt resolution", true);
                                    // Whichever side the player picks, a second warning confirms
                                    // it. Yes advances the pull. No or back replays step 3 and
                                    // shows this choice again.
                                    conflictDialogManager.ShowDialog(gameData.GameProgress, remoteGameData.GameProgress, delegate (bool useLocal)
                                    {
                                        savedMetadata = hostageGameData;
                                        if (useLocal)
                                        {
                                            // Keeping local data changes nothing here. The next
                                            // push then replaces the cloud copy with local
                                            // progress.
                                            MessageEvent warning_e = MessageBox.ShowMessageYesNo(
                                                                 canvas,
                                                                 "Warning",
                                                                 "Your previous save file will be replaced with your current progress!\nProceed anyway?",
                                                                 delegate (MessageEvent warning_y_event)
                                            {
                                                MessageBox.Close(warning_y_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();

                                                /* no changes in gameData */
                                                doStep = true;
                                            },
                                            delegate (MessageEvent warning_n_event)
                                            {
                                                // Lowering step before setting doStep makes the next
                                                // frame increment back to 3, which reruns the
                                                // conflict check and dialog.
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_n_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });

                                            Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                                            {
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_e);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });
                                        }
                                        else
                                        {
                                            // Taking remote data replaces local progress through
                                            // Apply and requests a reboot.
                                            MessageEvent warning_e = MessageBox.ShowMessageYesNo(
                                                                 canvas,
                                                                 "Warning",
                                                                 "This action will overwrite your current game progress!\nProceed anyway?",
                                                                 delegate (MessageEvent warning_y_event)
                                            {
                                                MessageBox.Close(warning_y_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();

                                                /* Update local data with received from remote */
                                                gameData = remoteGameData;
                                                gameData.Apply();

                                                doStep = true;
                                                requireReboot = true;
                                            },
                                            delegate (MessageEvent warning_n_event)
                                            {
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_n_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });

                                            Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                                            {
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_e);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });
                                        }
                                    });
                                }
                            }
                            else if (string.IsNullOrEmpty(gameData.GameProgress.LastModifiedTimestamp) ||
                                     string.IsNullOrEmpty(remoteGameData.GameProgress.LastModifiedTimestamp))
                            {

                                // A missing modification time on either side cannot be compared,
                                // so the player chooses directly with no second confirmation.
                                Log("undefined timestamp detected - prompt resolution", true);
                                conflictDialogManager.ShowDialog(gameData.GameProgress, remoteGameData.GameProgress, delegate (bool useLocal)
                                {
                                    savedMetadata = hostageGameData;
                                    if (useLocal)
                                    {
                                        doStep = true;
                                    }
                                    else
                                    {
                                        requireReboot = true;

                                        gameData = remoteGameData;
                                        gameData.Apply();

                                        doStep = true;
                                    }
                                });
                            }
                            else
                            {
                                // Both times fall back to DateTime.MinValue when a string does not
                                // match TIME_FORMAT exactly. The null provider means parsing uses
                                // the current culture.
                                DateTime localTimestamp = DateTime.MinValue;
                                DateTime remoteTimestamp = DateTime.MinValue;

                                if (!DateTime.TryParseExact(gameData.GameProgress.LastModifiedTimestamp, TIME_FORMAT, null, System.Globalization.DateTimeStyles.None, out localTimestamp))
                                {
                                    localTimestamp = DateTime.MinValue;
                                }

                                if (!DateTime.TryParseExact(remoteGameData.GameProgress.LastModifiedTimestamp, TIME_FORMAT, null, System.Globalization.DateTimeStyles.None, out remoteTimestamp))
                                {
                                    remoteTimestamp = DateTime.MinValue;
                                }

                                // Only a strictly newer local time keeps local data without
                                // asking. For example, local one second later keeps local; equal
                                // times or an unparseable local string lead to the prompt.
                                if (localTimestamp > remoteTimestamp)
                                {
                                    Log("local timestamp is more recent than remote - selecting local data", true);

                                    // Local data wins and nothing is applied. The next push
                                    // uploads it.
                                    savedMetadata = hostageGameData;
                                    doStep = true;
                                }
                                else
                                {
                                    Log("remote timestamp is more recent than local - prompting resolution", true);
                                    // Same two-stage choice as above: the conflict dialog, then a
                                    // confirming warning whose no or back answer replays step 3.
                                    conflictDialogManager.ShowDialog(gameData.GameProgress, remoteGameData.GameProgress, delegate (bool useLocal)
                                    {
                                        savedMetadata = hostageGameData;
                                        if (useLocal)
                                        {
                                            MessageEvent warning_e = MessageBox.ShowMessageYesNo(
                                                                 canvas,
                                                                 "Warning",
                                                                 "Your previous save file will be replaced with your current progress!\nProceed anyway?",
                                                                 delegate (MessageEvent warning_y_event)
                                            {
                                                MessageBox.Close(warning_y_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();

                                                /* No data changed */
                                                doStep = true;
                                            },
                                            delegate (MessageEvent warning_n_event)
                                            {
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_n_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });

                                            Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                                            {
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_e);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });
                                        }
                                        else
                                        {
                                            MessageEvent warning_e = MessageBox.ShowMessageYesNo(
                                                                 canvas,
                                                                 "Warning",
                                                                 "This action will overwrite your current game progress!\nProceed anyway?",
                                                                 delegate (MessageEvent warning_y_event)
                                            {
                                                MessageBox.Close(warning_y_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();

                                                /* Update local data with received from remote */
                                                gameData = remoteGameData;
                                                gameData.Apply();

                                                doStep = true;
                                                requireReboot = true;
                                            },
                                            delegate (MessageEvent warning_n_event)
                                            {
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_n_event);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });

                                            Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                                            {
                                                step--;
                                                doStep = true;

                                                MessageBox.Close(warning_e);
                                                Singleton<BackNavigation>.Instance.RemoveEvent();
                                            });
                                        }
                                    });
                                }
                            }
                        }
                        else
                        {
                            doStep = true;
                        }
                    }
                    else
                    {
                        // Without a conflict the remote copy is still applied, so local data is
                        // rewritten from the cloud and saved locally, with no reboot requested.
                        Log("no conflict detected in saved games!", true);

                        gameData = remoteGameData;
                        gameData.Apply();

                        doStep = true;
                    }
                    break;
                }
            }
        }
        while (isRunning && step < stepCount);

        // Cleared before the callback so that follow-up pulls or pushes started from it are not
        // treated as busy.
        isProcessing = false;

        if (callback != null)
        {
            // Success only when step 4 was reached. requireReboot tells the caller remote data
            // replaced local progress.
            callback(step == stepCount, requireReboot);
        }
    }

    /// <summary>
    /// Shows the platform's saved-game picker titled with the user's name and up to 3 saves.
    /// Closing or selecting ends it; any other status reopens the picker.
    /// </summary>
    private void ShowSaveSystemUI()
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI(Social.localUser.userName + "'s saves",
            3,
            false,
            true,
            delegate (SelectUIStatus status, ISavedGameMetadata saveGame)
            {
                if (status == SelectUIStatus.UserClosedUI ||
                    status == SelectUIStatus.SavedGameSelected)
                {
                    /* Ignore close and select event */
                    return;
                }

                ShowSaveSystemUI();
                return;
            });
    }

    /// <summary>
    /// Commits to the cloud, then on success reopens the save so savedMetadata again refers to an
    /// open file, which the pause auto-save requires. The callback receives the commit status
    /// without waiting for the reopen.
    /// </summary>
    private void SaveGame(System.Action<SavedGameRequestStatus> callback)
    {
        CommitSaveToCloud(delegate (SavedGameRequestStatus status)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                // A failed reopen leaves savedMetadata as the commit returned it.
                OpenSavedGame(savedMetadata, delegate (SavedGameRequestStatus openStatus, ISavedGameMetadata game)
                {
                    if (openStatus == SavedGameRequestStatus.Success)
                    {
                        savedMetadata = game;
                    }
                });
            }

            if (callback != null)
            {
                callback(status);
            }
        });
    }

    /// <summary>
    /// Loads remote data. It fetches the most recent save when a network read is forced or nothing
    /// is cached yet; otherwise it reopens and reads the cached savedMetadata.
    /// </summary>
    private void LoadSavedGame(bool forceNetwork, System.Action<bool, GameDataWrapper> onLoadedCallback)
    {
        if (forceNetwork || savedMetadata == null)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            FetchMostRecentSave(forceNetwork, delegate (SavedGameRequestStatus status, ISavedGameMetadata game)
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    LoadGame(game, onLoadedCallback);
                }
                else
                {
                    onLoadedCallback(false, null);
                }
            });
        }
        else
        {
            /* OPEN SAVED GAME */
            LoadGame(savedMetadata, onLoadedCallback);
        }
    }

    /// <summary>
    /// Opens the cached file, or DEFAULT_FILENAME when nothing is cached, then commits gameData as
    /// JSON bytes. The played time and the coin description are updated with it. The callback
    /// receives the open status if opening fails, otherwise the commit status.
    /// </summary>
    private void CommitSaveToCloud(Action<SavedGameRequestStatus> callback)
    {
        Log("saving game to cloud...", true);

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // The platform resolves any open conflict itself by keeping the save with the longest
        // playtime.
        savedGameClient.OpenWithAutomaticConflictResolution(savedMetadata == null ? DEFAULT_FILENAME : savedMetadata.Filename,
                                                            DataSource.ReadCacheOrNetwork,
                                                            ConflictResolutionStrategy.UseLongestPlaytime,
                                                            delegate (SavedGameRequestStatus status, ISavedGameMetadata game)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                SavedGameMetadataUpdate updatedMetadata;
                // Played time adds the whole seconds since the last commit. For example,
                // lastSavedTime 100.0 and now 345.7 adds 245 seconds to the stored total.
                updatedMetadata = new SavedGameMetadataUpdate.Builder()
                .WithUpdatedPlayedTime(game.TotalTimePlayed.Add(new TimeSpan(0, 0, (int)(Time.realtimeSinceStartup - lastSavedTime))))
                .WithUpdatedDescription(string.Format("Coins : {0}", gameData.GameProgress.Coins))
                .Build();

                // The active user's id is stamped as owner and the local progress file is saved
                // before serializing, so the uploaded JSON and the local save agree.
                gameData.GameProgress.OwnerID = Singleton<GoogleLoginManager>.Instance.ActiveLocalUser.id;

                /* Save changes */
                Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_PROGRESS);

                savedGameClient.CommitUpdate(game,
                                             updatedMetadata,
                                             Serializer.SerializeToByte(gameData.ToJson()),
                                             delegate (SavedGameRequestStatus m_status, ISavedGameMetadata m_data)
                {
                    if (m_status == SavedGameRequestStatus.Success)
                    {
                        // Advanced only after a successful commit, so a failed commit's time is
                        // counted again in the next attempt.
                        lastSavedTime = Time.realtimeSinceStartup;

                        savedMetadata = m_data;

                        if (callback != null)
                        {
                            callback(m_status);
                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            callback(m_status);
                        }
                    }
                });
            }
            else
            {
                if (callback != null)
                {
                    callback(status);
                }
            }
        });
    }

    /// <summary>
    /// Fetches all saves, from the network only when forced, and opens the one modified most
    /// recently. When there are none, it creates DEFAULT_FILENAME and commits current local
    /// progress, returning that new save. The result callback receives null metadata on any
    /// failure.
    /// </summary>
    private void FetchMostRecentSave(bool forceNetwork, System.Action<SavedGameRequestStatus, ISavedGameMetadata> result)
    {
        Log("fetching most recent save...", true);
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        savedGameClient.FetchAllSavedGames((forceNetwork ? DataSource.ReadNetworkOnly : DataSource.ReadCacheOrNetwork),
                                           delegate (SavedGameRequestStatus status, List<ISavedGameMetadata> savedGames)
        {

            /* CASE 1: failed to retrieve any saves */
            if (status != SavedGameRequestStatus.Success)
            {
                Log("failed to fetch saves!", true);
                if (result != null)
                {
                    result(status, null);
                }
            }

            /* CASE 2: retrieve saves */
            else
            {
                Log("successfully fetched " + savedGames.Count + " save(s)!", true);

                /* CASE 2-1: detect existing save files in cloud, load the most recent one */
                if (savedGames.Count > 0)
                {
                    Log("detected existing cloud save(s)! opening most recent one...", true);

                    // Sorting by LastModifiedTimestamp in descending order puts the most recent
                    // save first. It is opened from the network, with OnConflictWithRemotes
                    // settling any conflict.
                    var tmpSavedGamesList = savedGames.OrderByDescending(o => o.LastModifiedTimestamp).ToList();

                    /* OPEN SAVED GAME */
                    savedGameClient.OpenWithManualConflictResolution(tmpSavedGamesList[0].Filename,
                                                                     DataSource.ReadNetworkOnly,
                                                                     true,
                                                                     OnConflictWithRemotes,
                                                                     delegate (SavedGameRequestStatus m_status, ISavedGameMetadata m_save)
                    {
                        if (m_status == SavedGameRequestStatus.Success)
                        {
                            Log("successfully opened most recent save in cloud", true);

                            if (result != null)
                            {
                                result(m_status, m_save);
                            }
                        }
                        else
                        {
                            Log("failed to open most recent save in cloud", true);

                            if (result != null)
                            {
                                result(m_status, null);
                            }
                        }
                    });
                }

                /* CASE 2-2: no save files in cloud, commit local progress as new save file */
                else
                {
                    Log("NO existing cloud save(s)! attempting to create new one...", true);
                    // The platform resolves conflicts on the new file by longest playtime.
                    savedGameClient.OpenWithAutomaticConflictResolution(DEFAULT_FILENAME,
                                                                        DataSource.ReadCacheOrNetwork,
                                                                        ConflictResolutionStrategy.UseLongestPlaytime,
                                                                        delegate (SavedGameRequestStatus m_status, ISavedGameMetadata m_save)
                    {
                        if (m_status == SavedGameRequestStatus.Success)
                        {
                            Log("successfully created new save in cloud! committing with local progress...", true);

                            SavedGameMetadataUpdate updatedMetadata;
                            // A new file has no earlier playtime, so only the seconds since
                            // lastSavedTime are recorded, which is the whole session when nothing
                            // has been committed yet.
                            updatedMetadata = new SavedGameMetadataUpdate.Builder()
                            .WithUpdatedPlayedTime(new TimeSpan(0, 0, (int)(Time.realtimeSinceStartup - lastSavedTime)))
                            .WithUpdatedDescription("Coins: " + gameData.GameProgress.Coins)
                            .Build();

                            savedGameClient.CommitUpdate(m_save,
                                                         updatedMetadata,
                                                         Serializer.SerializeToByte(gameData.ToJson()),
                                                         delegate (SavedGameRequestStatus u_status, ISavedGameMetadata u_save)
                            {
                                if (u_status == SavedGameRequestStatus.Success)
                                {
                                    Log("successfully committed local progress in cloud!", true);
                                    // The fresh commit becomes the baseline for the next
                                    // played-time delta.
                                    lastSavedTime = Time.realtimeSinceStartup;

                                    if (result != null)
                                    {
                                        result(u_status, u_save);
                                    }
                                }
                                else
                                {
                                    Log("failed to commit local progress in cloud!", true);

                                    if (result != null)
                                    {
                                        result(u_status, null);
                                    }
                                }
                            });
                        }
                        else
                        {
                            Log("failed to create new save in cloud!", true);

                            if (result != null)
                            {
                                result(m_status, null);
                            }
                        }
                    });
                }
            }
        });
    }

    /// <summary>
    /// Opens a save for reading or committing. Null gives BadInputError; an already open save
    /// returns Success at once without a request. A failed open hands back the original metadata
    /// rather than the result.
    /// </summary>
    private void OpenSavedGame(ISavedGameMetadata game, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        Log("opening saved game...", true);
        if (game == null)
        {
            if (callback != null)
            {
                callback(SavedGameRequestStatus.BadInputError, game);
            }
            return;
        }

        // Skipping the reopen avoids a second request for a file that can already be read or
        // committed.
        if (game.IsOpen)
        {
            Log("saved game already open!", true);
            if (callback != null)
            {
                callback(SavedGameRequestStatus.Success, game);
            }

            return;
        }

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(game.Filename,
                DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                delegate (SavedGameRequestStatus status, ISavedGameMetadata openedGame)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                Log("successfully opened saved game!", true);
                if (callback != null)
                {
                    callback(status, openedGame);
                }
            }
            else
            {
                Log("failed to open saved game!", true);
                if (callback != null)
                {
                    // Callers test only the status, so returning the original metadata here does
                    // not replace what they cached.
                    callback(status, game);
                }
            }
        });
    }

    /// <summary>
    /// Opens the save, caches its metadata, reads its bytes and deserializes them into a
    /// GameDataWrapper. The callback receives false and null whenever opening or reading fails.
    /// </summary>
    private void LoadGame(ISavedGameMetadata game, System.Action<bool, GameDataWrapper> onLoadedCallback)
    {
        Log("loading game...", true);

        OpenSavedGame(game, delegate (SavedGameRequestStatus status, ISavedGameMetadata openedGame)
        {
            if (status == SavedGameRequestStatus.Success)
            {
                // savedMetadata is updated as soon as the open succeeds, before the read runs.
                savedMetadata = openedGame;

                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.ReadBinaryData(openedGame, delegate (SavedGameRequestStatus r_status, byte[] r_bytes)
                {
                    if (r_status == SavedGameRequestStatus.Success)
                    {
                        /* BEGIN DESERIALIZING */
                        string jsonData = Serializer.DeserializeFromByte<string>(r_bytes);
                        Log("loaded cloud save timestamp: " + openedGame.LastModifiedTimestamp);

                        Log("loaded json: \n" + jsonData);

                        if (onLoadedCallback != null)
                        {
                            // The bytes are decoded with the counterpart of the SerializeToByte
                            // call used by every commit here, then parsed by Deserialize.
                            onLoadedCallback(true, GameDataWrapper.Deserialize(jsonData));
                        }
                    }
                    else
                    {
                        if (onLoadedCallback != null)
                        {
                            onLoadedCallback(false, null);
                        }
                    }
                });
            }
            else
            {
                if (onLoadedCallback != null)
                {
                    onLoadedCallback(false, null);
                }
            }
        });
    }

    /// <summary>
    /// Platform conflict handler for the manual open in FetchMostRecentSave. It keeps whichever
    /// copy has the later modification time.
    /// </summary>
    private void OnConflictWithRemotes(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData)
    {
        /* Resolve metadata conflict by choosing the most recently modified save */
        Log("manually resolving conflict", true);
        Log("original: " + original.Description + ", timestamp: " + original.LastModifiedTimestamp);
        Log("unmerged: " + unmerged.Description + ", timestamp: " + unmerged.LastModifiedTimestamp);
        // The original copy wins only when strictly newer; equal timestamps select the unmerged
        // copy.
        resolver.ChooseMetadata(original.LastModifiedTimestamp > unmerged.LastModifiedTimestamp ? original : unmerged);
    }

    /// <summary>
    /// Handles suspension and resume. When suspending it records the time and may commit gameData.
    /// When resuming after more than SUSPENSION_CLOUD_EXPIRATION_DURATION it forces a network pull;
    /// otherwise it reopens the cached save. It only acts with an authenticated player, a cached
    /// save and no push or pull in progress.
    /// </summary>
    IEnumerator OnApplicationPause(bool state)
    {
        Log("application suspended (will): " + state + " [" + Time.realtimeSinceStartup + "]");

        if (!state)
        {
            // Resume handling waits half a second before checking the busy flag and
            // authentication.
            yield return new WaitForSeconds(0.5f);

            Log("application suspended (after): " + state + " [" + Time.realtimeSinceStartup + "]");
        }

        // A running push or pull owns savedMetadata and gameData, so implicit saving and
        // refreshing are skipped entirely.
        if (isProcessing)
        {
            Log("Thread is busy - implicit cloud saving operations disabled", true);
            yield break;
        }

        /* Send data to cloud if user is authenticated */
        if (Singleton<GoogleLoginManager>.Instance.IsAuthenticated && savedMetadata != null)
        {
            if (state)
            {
                // The suspend time is recorded on every suspension, auto-saved or not, so a resume
                // pulls only after a suspension longer than 1800 seconds.
                lastSuspensionTime = Time.realtimeSinceStartup;
                if (!autoSaveOnSuspension)
                {
                    yield break;
                }

                // A commit needs an open save. A closed one, for example after a failed reopen,
                // skips auto-saving.
                if (!savedMetadata.IsOpen)
                {
                    yield break;
                }

                Log("auto-saving data...", true);

                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                SavedGameMetadataUpdate updatedMetadata;
                // Played time is built from the cached total plus the seconds since the last
                // commit, in the same way as CommitSaveToCloud.
                updatedMetadata = new SavedGameMetadataUpdate.Builder()
                .WithUpdatedPlayedTime(savedMetadata.TotalTimePlayed.Add(new TimeSpan(0, 0, (int)(Time.realtimeSinceStartup - lastSavedTime))))
                .WithUpdatedDescription(string.Format("Coins : {0}", gameData.GameProgress.Coins))
                .Build();

                // Catches exceptions thrown synchronously by CommitUpdate and only logs them, so
                // the suspension continues either way.
                try
                {
                    savedGameClient.CommitUpdate(savedMetadata,
                                                 updatedMetadata,
                                                 Serializer.SerializeToByte(gameData.ToJson()),
                                                 delegate (SavedGameRequestStatus status, ISavedGameMetadata game)
                    {
                        Log("auto-save: " + status, true);

                        if (status == SavedGameRequestStatus.Success)
                        {
                            // A successful auto-save caches the returned metadata. Failures only
                            // log their status.
                            savedMetadata = game;
                        }
                    });
                }
                catch (Exception e)
                {
                    Log(e.ToString(), true);
                }

                yield return null;

                Log("application suspended (after): " + state + " [" + Time.realtimeSinceStartup + "]");
            }
            else
            {
                /* Fetch from network if cloud data expires (30 minutes) */
                if (Time.realtimeSinceStartup > (lastSuspensionTime + SUSPENSION_CLOUD_EXPIRATION_DURATION))
                {
                    // For example, suspended at 1000 seconds and resumed at 2900 gives 2900 >
                    // 2800, so the cache is treated as stale; resuming at 2500 only reopens the
                    // cached save.
                    Log("cloud save expired!", true);

                    // Non-silent forced network pull. Failure shows an error dialog with a back
                    // handler; success refreshes achievements.
                    PullFromRemote(true, false, delegate (bool result, bool requireReboot)
                    {
                        if (!result)
                        {
                            MessageEvent e = MessageBox.ShowMessageOk(
                                                 canvas,
                                                 "Connection Error",
                                                 "Failed to establish cloud saving connection!\n\nPlease try again later",
                                                 delegate (MessageEvent ok_event)
                            {
                                MessageBox.Close(ok_event);
                                Singleton<BackNavigation>.Instance.RemoveEvent();
                            });

                            Singleton<BackNavigation>.Instance.RegisterEvent(delegate ()
                            {
                                MessageBox.Close(e);
                                Singleton<BackNavigation>.Instance.RemoveEvent();
                            });
                        }
                        else
                        {
                            Singleton<AchievementSystem>.Instance.Refresh();
                        }

                        // Remote data replaced local progress, so the main menu page is selected
                        // and the MainMenu scene reloaded to show the new state.
                        if (requireReboot)
                        {
                            Singleton<GameDataManager>.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
                            Singleton<LoadingManager>.Instance.LoadLevel("MainMenu", 0.0f);
                        }
                    });
                }
                else
                {
                    // A short suspension only reopens the cached save so that later commits and
                    // auto-saves find it open.
                    OpenSavedGame(savedMetadata, delegate (SavedGameRequestStatus status, ISavedGameMetadata openedGame)
                    {
                        if (status == SavedGameRequestStatus.Success)
                        {
                            savedMetadata = openedGame;
                        }
                    });
                }
            }
        }
    }
}
