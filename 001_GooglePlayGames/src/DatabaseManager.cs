/*
 * Loads game data stores on demand and hands them out through getters. Most stores are added as
 * components on this same GameObject, while the tutorial and character-action collections are
 * created as plain objects. LoadDatabase(type) picks a loader, and each loader first pulls in what
 * it depends on: the item store loads the team, stadium and effect stores, and the team and
 * stadium stores share one flag store. ClearDatabase(type) destroys the matching components, and
 * the shared flag store is destroyed only once neither the team nor the stadium store remains.
 * Getters never load anything, so LoadDatabase must be called for the needed type before they are
 * read.
 */
using UnityEngine;

public class DatabaseManager : MonoBehaviour
{
    /// <summary>
    /// In-game flag store shared by the team and stadium stores; it is kept apart from the
    /// story-mode customizeFlagDatabase.
    /// </summary>
    private FlagDatabase flagDatabase = null;
    private CharacterDatabase characterDatabase = null;
    private TeamDatabase teamDatabase = null;
    private StadiumDatabase stadiumDatabase = null;
    private EffectDatabase effectDatabase = null;
    private TutorialDataCollection tutorialDatabase = null;
    private CharacterActionDataCollection characterActionDatabase = null;
    private ItemDatabase itemDatabase = null;
    private CharacterDatabase customizeCharacterDatabase = null;
    private FlagDatabase customizeFlagDatabase = null;
    /// <summary>
    /// Every getter below follows the same rule: it logs an error and still returns null when its
    /// store has not been loaded or has been cleared, so callers must load first or check the
    /// result.
    /// </summary>
    public FlagDatabase FlagDatabase
    {
        get
        {
            if (flagDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return flagDatabase;
        }
    }
    public CharacterDatabase CharacterDatabase
    {
        get
        {
            if (characterDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return characterDatabase;
        }
    }
    public TeamDatabase TeamDatabase
    {
        get
        {
            if (teamDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return teamDatabase;
        }
    }
    public StadiumDatabase StadiumDatabase
    {
        get
        {
            if (stadiumDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return stadiumDatabase;
        }
    }
    public EffectDatabase EffectDatabase
    {
        get
        {
            if (effectDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return effectDatabase;
        }
    }
    public TutorialDataCollection TutorialDatabase
    {
        get
        {
            if (tutorialDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return tutorialDatabase;
        }
    }
    public CharacterActionDataCollection CharacterActionDatabase
    {
        get
        {
            if (characterActionDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return characterActionDatabase;
        }
    }
    public ItemDatabase ItemDatabase
    {
        get
        {
            if (itemDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return itemDatabase;
        }
    }
    public CharacterDatabase CustomizeCharacterDatabase
    {
        get
        {
            if (customizeCharacterDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return customizeCharacterDatabase;
        }
    }
    public FlagDatabase CustomizeFlagDatabase
    {
        get
        {
            if (customizeFlagDatabase == null)
            {
                Debug.LogError("DatabaseManager: Database not loaded, please call LoadDatabase first");
            }
            return customizeFlagDatabase;
        }
    }
    /// <summary>
    /// Both the team and stadium loaders call this, and the null check makes the second call reuse
    /// the existing store. Unlike the other loaders, it logs no warning when the store is already
    /// loaded.
    /// </summary>
    private void LoadFlagDatabase()
    {
        if (flagDatabase == null)
        {
            flagDatabase = gameObject.AddComponent<FlagDatabase>();
            flagDatabase.LoadDatabase();
        }
    }
    /// <summary>
    /// The flag store is loaded first because TeamDatabase.Init needs both the character and flag
    /// stores; the character store uses INGAME data.
    /// </summary>
    private void LoadTeamDatabase()
    {
        LoadFlagDatabase();
        // The character store logs no already-loaded warning, and after a team clear both the
        // character and team components are built again here.
        if (characterDatabase == null)
        {
            characterDatabase = gameObject.AddComponent<CharacterDatabase>();
            characterDatabase.LoadDatabase(GamePlayMode.INGAME);
        }
        if (teamDatabase == null)
        {
            teamDatabase = gameObject.AddComponent<TeamDatabase>();
            teamDatabase.Init(characterDatabase, flagDatabase);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: TeamDatabase was loaded");
        }
    }
    /// <summary>
    /// Needs only the flag store, which it shares with the team store when both are loaded.
    /// </summary>
    private void LoadStadiumDatabase()
    {
        LoadFlagDatabase();
        if (stadiumDatabase == null)
        {
            stadiumDatabase = gameObject.AddComponent<StadiumDatabase>();
            stadiumDatabase.Init(flagDatabase);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: StadiumDatabase was loaded");
        }
    }
    private void LoadEffectDatabase()
    {
        if (effectDatabase == null)
        {
            effectDatabase = gameObject.AddComponent<EffectDatabase>();
            effectDatabase.Init();
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: EffectDatabase was loaded");
        }
    }
    /// <summary>
    /// Created as a plain object, not a component, with the fixed argument "en-us"; ClearDatabase
    /// never destroys it, so once made it stays loaded.
    /// </summary>
    private void LoadTutorialDatabase()
    {
        if (tutorialDatabase == null)
        {
            tutorialDatabase = new TutorialDataCollection("en-us");
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: TutorialDatabase was loaded");
        }
    }
    /// <summary>
    /// Also a plain object, which ClearDatabase leaves in place.
    /// </summary>
    private void LoadCharacterActionDatabase()
    {
        if (characterActionDatabase == null)
        {
            characterActionDatabase = new CharacterActionDataCollection();
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: CharacterActionDatavase was loaded");
        }
    }
    /// <summary>
    /// Team, stadium and effect stores are loaded before the item store because ItemDatabase.Init
    /// receives all three; any that are already loaded are reused, with a debug-build warning for
    /// each.
    /// </summary>
    private void LoadItemDatabase()
    {
        LoadTeamDatabase();
        LoadStadiumDatabase();
        LoadEffectDatabase();
        if (itemDatabase == null)
        {
            itemDatabase = gameObject.AddComponent<ItemDatabase>();
            itemDatabase.Init(teamDatabase, stadiumDatabase, effectDatabase);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: ItemDatabase was loaded");
        }
    }
    /// <summary>
    /// Uses STORYMODE data and is a second CharacterDatabase component on the same GameObject as
    /// the in-game one, so this field reference is what tells the two apart.
    /// </summary>
    private void LoadCustomizeCharacterDatabase()
    {
        if (customizeCharacterDatabase == null)
        {
            customizeCharacterDatabase = gameObject.AddComponent<CharacterDatabase>();
            customizeCharacterDatabase.LoadDatabase(GamePlayMode.STORYMODE);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: CustomimzeCharacterDatabase was loaded");
        }
    }
    /// <summary>
    /// Story-mode flag store, separate from flagDatabase and built with its own STORYMODE table.
    /// </summary>
    private void LoadCustomizeFlagDatabase()
    {
        if (customizeFlagDatabase == null)
        {
            customizeFlagDatabase = gameObject.AddComponent<FlagDatabase>();
            customizeFlagDatabase.LoadDatabase(GamePlayMode.STORYMODE);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogWarning("DatabaseManager: CustomimzeFlagDatabase was loaded");
        }
    }
    /// <summary>
    /// Must run after the caller has destroyed its own store. Unity's overloaded == reports a
    /// destroyed component as null, so after a team clear with no stadium store loaded both checks
    /// pass and the flag store is destroyed, while a loaded stadium store keeps it alive.
    /// </summary>
    private void ClearFlagDatabase()
    {
        if (teamDatabase == null && stadiumDatabase == null)
        {
            DestroyImmediate(flagDatabase);
        }
    }
    /// <summary>
    /// Repeat calls reuse stores that already exist. The customize case loads the story-mode flag
    /// store before the story-mode character store.
    /// </summary>
    public void LoadDatabase(DatabaseType type)
    {
        switch (type)
        {
            case DatabaseType.TeamDatabase: LoadTeamDatabase(); break;
            case DatabaseType.StadiumDatabase: LoadStadiumDatabase(); break;
            case DatabaseType.EffectDatabase: LoadEffectDatabase(); break;
            case DatabaseType.TutorialDatabase: LoadTutorialDatabase(); break;
            case DatabaseType.CharacterActionDatabase: LoadCharacterActionDatabase(); break;
            case DatabaseType.ItemDatabase: LoadItemDatabase(); break;
            case DatabaseType.CustomizeCharacterDatabase:
                LoadCustomizeFlagDatabase();
                LoadCustomizeCharacterDatabase();
                break;
            default: Debug.LogError("DatabaseManager: Unsupported database type to be load"); break;
        }
    }
    /// <summary>
    /// Destroyed components are not set to null in their fields, but Unity reports them equal to
    /// null, so the loaders' null checks build new ones on the next LoadDatabase. Clearing the item
    /// store leaves in place the team, stadium and effect stores it pulled in.
    /// </summary>
    public void ClearDatabase(DatabaseType type)
    {
        switch (type)
        {
            // The character and team components are destroyed before ClearFlagDatabase so that its
            // null check sees the team store as gone.
            case DatabaseType.TeamDatabase: DestroyImmediate(characterDatabase); DestroyImmediate(teamDatabase); ClearFlagDatabase(); break;
            case DatabaseType.StadiumDatabase: DestroyImmediate(stadiumDatabase); ClearFlagDatabase(); break;
            case DatabaseType.EffectDatabase: DestroyImmediate(effectDatabase); break;
            case DatabaseType.TutorialDatabase: Debug.LogWarning("DatabaseManager: Currently Tutorial database doesn't need to be clear"); break;
            case DatabaseType.CharacterActionDatabase: Debug.LogWarning("DatabaseManager: Currently Character Action database doesn't need to be clear"); break;
            case DatabaseType.ItemDatabase: DestroyImmediate(itemDatabase); break;
            case DatabaseType.CustomizeCharacterDatabase: DestroyImmediate(customizeFlagDatabase); DestroyImmediate(customizeCharacterDatabase); break;
            default: Debug.LogError("DatabaseManager: Unsupported database type to be clear"); break;
        }
    }
}
