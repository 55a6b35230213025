/*
 * Owns the player's saved config and progress as a singleton component, keeping each as a
 * serialized string in PlayerPrefs beside an integer schema version. Awake adds a GameData
 * component, loads both records and then applies the config, so loading happens before anything
 * reads GameConfig or GameProgress. Loading a record upgrades it step by step when its stored
 * version is older than the class's Version. It falls back to a fresh default when the key is
 * missing or deserialization yields null, and both of these paths write the result back. Saving
 * serializes the in-memory object and flushes PlayerPrefs at once.
 */
using UnityEngine;
using System;
using Galretix.Framework.Util;
using Galretix.Framework.Data;

public class GameDataManager : Singleton<GameDataManager>
{
    /// <summary>
    /// Schema version of the save as a whole; CheckCompatibility compares it with the stored
    /// GameDataVersion stamp.
    /// </summary>
    public static int Version = 3;

    public void Awake()
    {
        base.Awake();

        gameData = gameObject.AddComponent<GameData>();
        Load();
        // The saved sound options hold from the start, before any scene plays a sound.
        Singleton<GameFramework>.Instance.ApplyGameConfig();
    }

    public GameData GameData { get { return gameData; } }
    public GameConfig GameConfig { get { return gameConfig; } }
    public GameProgress GameProgress { get { return gameProgress; } }

    /// <summary>
    /// Returns false only when the stored stamp is newer than Version; a missing, older or equal
    /// stamp is overwritten with Version and passes. Example: stored 2 with Version 3 becomes 3 and
    /// returns true, while stored 4 is left untouched and returns false.
    /// </summary>
    public static bool CheckCompatibility()
    {
        bool isCompatible = false;
        if (!PlayerPrefs.HasKey(gameDataVersionPrefKey))
        {
            PlayerPrefs.SetInt(gameDataVersionPrefKey, Version);
            isCompatible = true;
            if (Debug.isDebugBuild)
            {
                Debug.Log("GameDataManager: Create version when no available");
            }
        }
        else
        {
            if (PlayerPrefs.GetInt(gameDataVersionPrefKey) > Version)
            {
                isCompatible = false;
                if (Debug.isDebugBuild)
                {
                    Debug.Log("GameDataManager: Verifying not pass");
                }
            }
            else
            {
                PlayerPrefs.SetInt(gameDataVersionPrefKey, Version);
                isCompatible = true;
                if (Debug.isDebugBuild)
                {
                    Debug.Log("GameDataManager: Verifying passed");
                }
            }
        }
        // Flushes on every path, including the failing one where nothing was written.
        PlayerPrefs.Save();

        if (Debug.isDebugBuild)
        {
            Debug.Log("GameDataManager: Verifying on version compatibility, " + isCompatible);
        }
        return isCompatible;
    }

    public void Load()
    {
        Load(GameDataType.GAME_CONFIG);
        Load(GameDataType.GAME_PROGRESS);
    }

    public void Load(GameDataType type)
    {
        switch (type)
        {
            case GameDataType.GAME_CONFIG:
                if (PlayerPrefs.HasKey(gameConfigPrefKey))
                {
                    gameConfig = Serializer.DeserializeFromString<GameConfig>(PlayerPrefs.GetString(gameConfigPrefKey));
                    // A save without a version stamp is treated as version 0, so every upgrade
                    // step from 1 upward runs on it.
                    if (!PlayerPrefs.HasKey(gameConfigVersionPrefKey))
                    {
                        PlayerPrefs.SetInt(gameConfigVersionPrefKey, 0);
                        PlayerPrefs.Save();
                    }
                    // A null result from deserialization skips the upgrade and is replaced by the
                    // default below.
                    if (gameConfig != null && PlayerPrefs.GetInt(gameConfigVersionPrefKey) < GameConfig.Version)
                    {
                        gameConfig.UpgradeData(PlayerPrefs.GetInt(gameConfigVersionPrefKey), GameConfig.Version);
                        // The upgraded data is written before the stamp, so the stamp only
                        // advances once the new data is stored.
                        Save(GameDataType.GAME_CONFIG);
                        PlayerPrefs.SetInt(gameConfigVersionPrefKey, GameConfig.Version);
                        PlayerPrefs.Save();
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("GameDatamanager: Game Config upgraded");
                        }
                    }
                    Debug.Log("GameDatamanager: Game configs loaded");
                }
                // Reached both when the key was absent and when deserialization returned null; the
                // default is stamped with the current version so no upgrade runs on it next time.
                if (gameConfig == null)
                {
                    gameConfig = new GameConfig();
                    PlayerPrefs.SetInt(gameConfigVersionPrefKey, GameConfig.Version);
                    PlayerPrefs.Save();
                    Save(GameDataType.GAME_CONFIG);
                    Debug.Log("GameDatamanager: Load game configs failed, reset game configs to default");
                }
                break;
            case GameDataType.GAME_PROGRESS:
                if (PlayerPrefs.HasKey(gameProgressPrefKey))
                {
                    gameProgress = Serializer.DeserializeFromString<GameProgress>(PlayerPrefs.GetString(gameProgressPrefKey));
                    if (!PlayerPrefs.HasKey(gameProgressVersionPrefKey))
                    {
                        PlayerPrefs.SetInt(gameProgressVersionPrefKey, 0);
                        PlayerPrefs.Save();
                    }
                    // Same version handling as the config branch, measured against
                    // GameProgress.Version.
                    if (gameProgress != null && PlayerPrefs.GetInt(gameProgressVersionPrefKey) < GameProgress.Version)
                    {
                        gameProgress.UpgradeData(PlayerPrefs.GetInt(gameProgressVersionPrefKey), GameProgress.Version);
                        Save(GameDataType.GAME_PROGRESS);
                        PlayerPrefs.SetInt(gameProgressVersionPrefKey, GameProgress.Version);
                        PlayerPrefs.Save();
                        if (Debug.isDebugBuild)
                        {
                            Debug.Log("GameDatamanager: Game Progress upgraded");
                        }
                    }
                    Debug.Log("GameDatamanager: Game Progress loaded");
                }
                if (gameProgress == null)
                {
                    gameProgress = new GameProgress();
                    PlayerPrefs.SetInt(gameProgressVersionPrefKey, GameProgress.Version);
                    PlayerPrefs.Save();
                    Save(GameDataType.GAME_PROGRESS);
                    Debug.Log("GameDataManager: Load game progress failed, reset game progress to default");
                }

                break;
            default:
                Debug.LogError("GameDataManager: Invalid GameDataType supported");
                break;
        }
    }

    public void Save()
    {
        Save(GameDataType.GAME_CONFIG);
        Save(GameDataType.GAME_PROGRESS);
    }

    public void Save(GameDataType type)
    {
        switch (type)
        {
            case GameDataType.GAME_CONFIG:
                // A null record is skipped without a message; after Load has run for that type the
                // record is never null.
                if (gameConfig != null)
                {
                    string data = Serializer.SerializeToString<GameConfig>(gameConfig);
                    PlayerPrefs.SetString(gameConfigPrefKey, data);
                    PlayerPrefs.Save();
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("GameDatamanager: Save game configs succesful");
                    }
                }
                break;
            case GameDataType.GAME_PROGRESS:
                if (gameProgress != null)
                {
                    // Each progress save stamps the current UTC time in TIME_FORMAT, so
                    // LastModifiedTimestamp reflects the last save made through this method.
                    gameProgress.LastModifiedTimestamp = DateTime.UtcNow.ToString(GameProgress.TIME_FORMAT);
                    string data = Serializer.SerializeToString<GameProgress>(gameProgress);
                    PlayerPrefs.SetString(gameProgressPrefKey, data);
                    PlayerPrefs.Save();
                    if (Debug.isDebugBuild)
                    {
                        Debug.Log("GameDatamanager: Save game progress succesful");
                    }
                }
                break;
            default:
                Debug.LogError("GameDataManager: Invalid GameDataType supported");
                break;
        }
    }

    #region Attributes here
    /// <summary>
    /// gameData is created in Awake; the other two are filled by Load and stay null until it runs.
    /// </summary>
    GameData gameData;
    GameConfig gameConfig;
    GameProgress gameProgress;

    private const string gameConfigPrefKey = "GameConfigSlot";
    private const string gameProgressPrefKey = "GameProgressSlot";

    /// <summary>
    /// Version stamps live under keys separate from the data strings: one for the whole save and
    /// one for each record.
    /// </summary>
    private const string gameDataVersionPrefKey = "GameDataVersion";
    private const string gameConfigVersionPrefKey = "GameConfigVersion";
    private const string gameProgressVersionPrefKey = "GameProgressVersion";
    #endregion
}
