/*
 * Runs the main menu scene as a set of pages: touch-to-play, main, team, stadium, ball effect and
 * game round. It also hands off to the inventory, story and game scenes. Start loads the
 * databases, wires them into the selection components, hides every page and then opens either the
 * main page or the touch-to-play prompt. Every page change goes through Load, which plays the
 * out-transition of the page being left via DeactiveUi. When that transition reports completion
 * through OnLoad, or after a short wait, OnDoneDeactive swaps the page objects and ActiveUi plays
 * the in-transitions, whose completion runs AddRegisterPage through onActived. Update reads
 * CurrentPage each frame to time each selection page for analytics, count down try-out timers and
 * pulse the touch-to-play text.
 */
using System;
using System.Collections;
using com.galretixgame.GoogleMobileAds;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UObject = UnityEngine.Object;

public class MainMenuScript : MonoBehaviour
{

    public GameObject MainMenuPage;


    /// <summary>
    /// Each page GameObject below is paired with the selection component, fetched from this same
    /// GameObject in Start, that fills and resets it.
    /// </summary>
    public GameObject TeamPage;
    TeamSelection TeamSelect;

    public GameObject StadiumPage;
    StadiumSelection StadiumSelect;

    public GameObject EffectPage;
    EffectSelection EffectSelect;

    public GameObject EffectShowRoom;

    public GameObject GameRoundPage;
    GameRoundSelection GameRoundSelect;

    public RectTransform GameRoundMenu;
    public RectTransform SettingPage;
    public RectTransform Setting;

    /// <summary>
    /// CurrentPage is the page whose in-transition has run and which Update acts on; it is NONE
    /// while a transition is in progress.
    /// </summary>
    [SerializeField]
    MenuPage CurrentPage;
    /// <summary>
    /// NextPage holds the page most recently navigated to, so Load treats it as the page being left
    /// before overwriting it with the destination.
    /// </summary>
    [SerializeField]
    MenuPage NextPage;
    /// <summary>
    /// PreviousPage is the page OnDoneDeactive hides and resets; only Load assigns it.
    /// </summary>
    [SerializeField]
    MenuPage PreviousPage;

    [SerializeField]
    MainMenuConditionalEventManager                     conditionalEventManager;
    DatabaseManager dataBaseManager;
    UISystemController uiSystem;
    /// <summary>
    /// OnLoad is wired to OnDoneDeactive in Start and handed to uiSystem as the completion callback
    /// of one out-transition element per page.
    /// </summary>
    Action OnLoad;
    /// <summary>
    /// OnStadiumInput is wired to TurnOnStadiumInput in Start.
    /// </summary>
    Action OnStadiumInput;

    /// <summary>
    /// Alpha change per second for the touch-to-play text: at 1.3 a full fade from 0 to 1 takes
    /// about 0.77 seconds, and OnTouchToPlay raises it to 33 for a rapid flash.
    /// </summary>
    float blinkSpeed = 1.3f;

    /// <summary>
    /// Seconds spent on each selection page, accumulated in Update and reported as analytics in
    /// onLoadGameScene; all four are reset to zero whenever the main page is current.
    /// </summary>
    float TimeSpanOnTeam,TimeSpanOnStadium,TimeSpanOnBallEffect,TimeSpanOnGameRound;

    public Text TouchToPlayText;
    /// <summary>
    /// True while the touch-to-play text is fading out, false while it fades in; flipped in Update
    /// at alpha 1 and 0.
    /// </summary>
    bool fading;
    float fadingTime;

    public RectTransform logo;

    /// <summary>
    /// Set by a page's back handler so the following arrival knows it came from a back press and
    /// neither registers another handler nor leaves the flag set.
    /// </summary>
    public bool isBackButton;
    /// <summary>
    /// Wired to AddRegisterPage and passed as the completion callback of one in-transition element
    /// per page.
    /// </summary>
    Action onActived;
    /// <summary>
    /// Posts a fixed score of 100 to the accumulative leaderboard.
    /// </summary>
    public void TestPostLeaderboard()
    {
        LeaderboardSystem.Instance.PostAccumulativeScore(100);
    }

    /// <summary>
    /// Unlocks story mode achievement 1 directly.
    /// </summary>
    public void TestTriggerAchievement()
    {
        AchievementSystem.Instance.StoryModeUnlock(1);
    }

    // Use this for initialization
    void Start()
    {
        // MainMenuBack is registered first, so it handles a back press whenever no page or dialog
        // handler has been registered above it.
        onActived += AddRegisterPage;
        BackNavigation.Instance.RegisterEvent(MainMenuBack);

        // All four databases must be loaded before the selection components and try-out menu
        // receive them below.
        dataBaseManager = gameObject.AddComponent<DatabaseManager>();
        dataBaseManager.LoadDatabase(DatabaseType.EffectDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.StadiumDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.TeamDatabase);
        dataBaseManager.LoadDatabase(DatabaseType.ItemDatabase);
        tryOutMenu.Initialization(dataBaseManager.ItemDatabase);

        TeamSelect = gameObject.GetComponent<TeamSelection>();
        TeamSelect.SetTeamDatabase = dataBaseManager.TeamDatabase;
        TeamSelect.SetIteamDataBase = dataBaseManager.ItemDatabase;
        TeamSelect.SetMainMenuScript = this;


        StadiumSelect = gameObject.GetComponent<StadiumSelection>();
        StadiumSelect.SetStadiumDatabase = dataBaseManager.StadiumDatabase;
        StadiumSelect.SetIteamDataBase = dataBaseManager.ItemDatabase;
        StadiumSelect.SetMainMenuScript = this;


        EffectSelect = gameObject.GetComponent<EffectSelection>();        
        EffectSelect.SetEffectPackageDatabase = dataBaseManager.EffectDatabase;
        EffectSelect.SetIteamDataBase = dataBaseManager.ItemDatabase;
        EffectSelect.SetMainMenuScript = this;



        GameRoundSelect = gameObject.GetComponent<GameRoundSelection>();
        GameRoundSelect.SetMainMenuScript = this;


        uiSystem = gameObject.GetComponent<UISystemController>();

        MainMenuPage.SetActive(true);
        TeamPage.SetActive(false);
        StadiumPage.SetActive(false);
        EffectPage.SetActive(false);
        EffectShowRoom.SetActive(false);
        GameRoundPage.SetActive(false);

        // Initialization runs after the databases and the MainMenuScript reference have been
        // assigned to each selection component, since it depends on them.
        TeamSelect.Initialization();
        StadiumSelect.Initialization();
        EffectSelect.Initialization();

        OnLoad += OnDoneDeactive;
        OnStadiumInput += TurnOnStadiumInput;

        TeamPage.SetActive(false);
        StadiumPage.SetActive(false);
        // The main page also ends hidden here; OnDoneDeactive shows it once the chosen start path
        // completes.
        MainMenuPage.SetActive(false);

        unlockSystem.Init(dataBaseManager.ItemDatabase);

        // When the game data records the main page, such as after the cloud-sync reload in
        // Blinking, the touch-to-play prompt is skipped and the main page loads at once.
        if(GameDataManager.Instance.GameData.CurrentMenuPage == MenuPage.MAIN)
        {
            Load(MenuPage.MAIN);
        }
        else
        {
            // On this path the page is set directly without Load, so the touch-to-play prompt
            // comes up after Delay with no out-transition.
            NextPage = MenuPage.TOUCH_TO_PLAY;
            StartCoroutine(Delay(0.5f));
        }
    }

    /// <summary>
    /// Waits, shows the page in NextPage through OnDoneDeactive, and starts the main menu music;
    /// Start only calls it on the touch-to-play path.
    /// </summary>
    IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);
        OnDoneDeactive();
        GameAudio.Instance.LoadResources();
        GameAudio.Instance.Play(BGM.MainMenu, 0f, "InGame");
    }

    /// <summary>
    /// Speeds up the blinking handled in Update, then lets Blinking finish the prompt after 0.33
    /// seconds.
    /// </summary>
    public void OnTouchToPlay()
    {
        blinkSpeed = 33f;
        GameAudio.Instance.Play(UISoundEffect.TOUCH_PLAY, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        StartCoroutine(Blinking(0.33f));
    }

    /// <summary>
    /// After the flash, optionally syncs with the cloud save and then moves from the touch-to-play
    /// prompt to the main page, or reloads the scene if the sync asks for it.
    /// </summary>
    public IEnumerator Blinking(float time)
    {
        yield return new WaitForSeconds(time);
        blinkSpeed = 0f;
        TouchToPlayText.color = Color.clear;

        bool _requireReboot = false;

        bool _hasGPGS = (!GameDataManager.Instance.GameData.NoGPGS);

        // A cloud login or pull is attempted only when Google Play Games is enabled, the user has
        // not signed out voluntarily and no successful sync has happened yet in this run.
        if (_hasGPGS &&
            !GoogleLoginManager.Instance.WasVoluntarySignOut &&
            !CloudSaveManager.Instance.HadSuccessfullyCloudSynced)
        {
            bool isDone = false;
            bool isProcessing = false;
            // Polls once per frame; isProcessing makes sure the request is started only once, and
            // later frames just wait for a callback to set isDone.
            do {
                yield return null;
                if (isProcessing)
                {
                    continue;
                }
                    
                isProcessing = true;
                if (GameDataManager.Instance.GameData.NoCloudSave)
                {	
                    // When cloud saving is switched off in the game data, only the login is made
                    // and no remote data is pulled.
                    CloudSaveManager.Instance.LoginWithouCloudSave(result =>
                    {
                        if (result == false)
                        {
                            // On failure isDone is set only when the user dismisses the error,
                            // either with OK or with the back button, so the menu stays here until
                            // then.
                            MessageEvent e = MessageBox.ShowMessageOk(canvas, "Connection Error","Failed to establish cloud saving connection!\n\nPlease try again later", ok_event=>
                                {
                                    isDone = true;
                                    MessageBox.Close(ok_event);
                                    BackNavigation.Instance.RemoveEvent();
                                });
                            // The back handler lets the hardware back key close the error box;
                            // both close paths remove that handler again.
                            BackNavigation.Instance.RegisterEvent(()=>
                            {
                                isDone = true;
                                MessageBox.Close(e);
                                BackNavigation.Instance.RemoveEvent();
                            });
                        }
                        else
                        {
                            AchievementSystem.Instance.Refresh();
                            isDone = true;
                        }
                    });
                }
                else
                {
                    // Pulls the remote save; the callback also reports whether the pulled data
                    // needs the scene to be reloaded.
                    CloudSaveManager.Instance.PullFromRemote(true, false, (result, requireReboot) =>
                        {
                            if (result == false)
                            {
                                MessageEvent e = MessageBox.ShowMessageOk(canvas, "Connection Error","Failed to establish cloud saving connection!\n\nPlease try again later", ok_event=>
                                    {
                                        isDone = true;
                                        MessageBox.Close(ok_event);
                                        BackNavigation.Instance.RemoveEvent();
                                    });
                                BackNavigation.Instance.RegisterEvent(()=>
                                {
                                    isDone = true;
                                    MessageBox.Close(e);
                                    BackNavigation.Instance.RemoveEvent();
                                });
                            }
                            else
                            {
                                AchievementSystem.Instance.Refresh();
                                isDone = true;
                            }
                            // Recorded even on failure, and read after the loop once isDone is
                            // set.
                            _requireReboot = requireReboot;
                        });  
                }   
            } while (isDone == false);
        }

        if (_requireReboot == true)
        {
            // Saving MAIN as the current page makes the reloaded scene's Start go straight to the
            // main page instead of showing the prompt again.
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
            LoadingManager.Instance.LoadLevel("MainMenu", 0f);
        }
        else
        {
            NextPage = MenuPage.MAIN;
            // This path skips Load and DeactiveUi, so the prompt panel is hidden here directly and
            // PreviousPage is left unchanged.
            TouchToPlayText.transform.parent.gameObject.SetActive(false);
            OnDoneDeactive();
        }     
    }

    /// <summary>
    /// Starts a match setup with player 1 choosing first on the team page.
    /// </summary>
    public void OnPlay()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        TeamSelect.playerSlot = PlayerSlot.PLAYER_1;
        Load(MenuPage.TEAM);
    }

    public void OnStoryMode()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        TeamSelect.playerSlot = PlayerSlot.PLAYER_1;
        Load(MenuPage.STORY_MODE);
    }

    public void OnSlotMechine()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        Load(MenuPage.SLOT_MECHINE);
    }

    /// <summary>
    /// Closing the achievements view reopens the settings page, as with the leaderboard views
    /// below.
    /// </summary>
    public void OnAchievement()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);

        AchievementSystem.Instance.ShowAchievement(canvas, ()=>{
            OnSetting();
        });   
    }

    public void OnLeaderboard()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        LeaderboardSystem.Instance.ShowAllLeaderboard(canvas, ()=>{
            OnSetting();
        }); 
    }

    public void OnInventory()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        Load(MenuPage.INVENTORY_MENU);
    }

    public void OnShowLeaderboard()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        LeaderboardSystem.Instance.ShowAllLeaderboard(canvas, ()=>{
            OnSetting();
        }); 
    }
    /// <summary>
    /// True from Load until AddRegisterPage runs at the end of the next in-transition; while set,
    /// the back handlers ignore presses.
    /// </summary>
    bool isTransitioning;
    /// <summary>
    /// Example: on the main page NextPage is MAIN, so Load(TEAM) plays the main page's
    /// out-transition, sets PreviousPage to MAIN and NextPage to TEAM, and the transition callback
    /// then shows the team page.
    /// </summary>
    public void Load(MenuPage _NextPage)
    {
        isTransitioning = true;
        DeactiveUi(NextPage);
        PreviousPage = NextPage;
        NextPage = _NextPage;
    }

    /// <summary>
    /// Plays the out-transition for the given page and makes sure OnDoneDeactive runs afterwards,
    /// either through OnLoad on one element's completion or through a short wait.
    /// </summary>
    void DeactiveUi(MenuPage _currentPage)
    {
        // Setting NONE stops Update's page timers and try-out countdowns while the transition
        // plays.
        CurrentPage = MenuPage.NONE;

        if (_currentPage == MenuPage.MAIN)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.1f, GameDataManager.Instance.GameData.AudioChannelUISFX);
            rollSpikeLogoAnimation.TransitionOut();
            uiSystem.ActivateUI(false, null, "PlayButton");
            uiSystem.ActivateUI(false, null, "StoryModeButton");
            uiSystem.ActivateUI(false, null, "InventoryButton");
            // Only the lucky draw button carries OnLoad, so the page swap follows that button's
            // transition.
            uiSystem.ActivateUI(false, OnLoad, "LuckyDrawButton");
            uiSystem.ActivateUI(false, null, "AchievementButton");
            uiSystem.ActivateUI(false, null, "LeaderboardButton");
            uiSystem.ActivateUI(false, null, "TutorialButton");
            uiSystem.ActivateUI(false, null, "SettingButton");
            uiSystem.ActivateUI(false, null, "FacebookButton");
            uiSystem.ActivateUI(false, null, "ExitButton");
            // Each page branch calls RemoveOnCompleteTransition right after the ActivateUI call
            // that handed OnLoad to an element.
            uiSystem.RemoveOnCompleteTransition(OnLoad, "LuckyDrawButton");
        }
        else if (_currentPage == MenuPage.STADIUM)
        {
            uiSystem.ActivateUI(false, OnLoad,"StadiumOut");
            uiSystem.ActivateUI(false, null, "StadiumButton");
            uiSystem.ActivateUI(false, null, "StadiumTitle");
            uiSystem.ActivateUI(false, null, "TryOutButton");
            // Scrolling is locked so the selection cannot change while the page animates out;
            // AddRegisterPage or SwitchOnInput turns it back on.
            StadiumSelect.uiScrolling.Interactable = false;

            uiSystem.RemoveOnCompleteTransition(OnLoad, "StadiumOut");
            // Shrinks the preview's grandparent container to zero over 0.33 seconds.
            LeanTween.scale(StadiumSelect.StadiumPreview.gameObject.transform.parent.transform.parent.gameObject.GetComponent<RectTransform>(), Vector3.zero,
           0.33f).setEase(LeanTweenType.easeInOutCubic);
        }
        else if (_currentPage == MenuPage.TEAM)
        {
            uiSystem.ActivateUI(false, OnLoad, "TeamOut");
            uiSystem.ActivateUI(false, null, "TeamButton");
            uiSystem.ActivateUI(false, null, "InfoStats");
            uiSystem.ActivateUI(false, null, "TeamTitle");
            uiSystem.ActivateUI(false, null, "TryOutButton");
            TeamSelect.uiScrolling.Interactable = false;

            uiSystem.RemoveOnCompleteTransition(OnLoad, "TeamOut");
        // The team preview and its first child are faded out together, matching the fade-in in
        // ActiveUi.
        LeanTween.alpha(TeamSelect.TeamPreview.gameObject.GetComponent<RectTransform>(),
         0f,0.33f).setEase(LeanTweenType.easeInCubic);

        LeanTween.alpha(TeamSelect.TeamPreview.transform.GetChild(0).gameObject.GetComponent<RectTransform>(),
         0f,0.33f).setEase(LeanTweenType.easeInCubic);
        }
        else if (_currentPage == MenuPage.EFFECT)
        {
            uiSystem.ActivateUI(false, OnLoad, "EffectOut");
            uiSystem.ActivateUI(false, null, "EffectButton");
            uiSystem.ActivateUI(false, null, "EffectTitle");
            uiSystem.ActivateUI(false, null, "TryOutButton");
            EffectSelect.uiScrolling.Interactable = false;

            uiSystem.RemoveOnCompleteTransition(OnLoad, "EffectOut");

            // The showcase effect is switched off only after the preview has fully shrunk.
            LeanTween.scale(EffectSelect.Preview.gameObject.GetComponent<RectTransform>(), Vector3.zero,
            0.33f).setEase(LeanTweenType.easeInOutCubic).onComplete +=()=>{ EffectSelect.showCaseEffect.isOn = false;};
        }
        else if (_currentPage == MenuPage.GAME_ROUND)
        {
            uiSystem.ActivateUI(false, OnLoad, "GameRoundButton");
            uiSystem.ActivateUI(false, null, "GameRoundTitle");

            uiSystem.RemoveOnCompleteTransition(OnLoad, "GameRoundButton");

            // The delay lets the title and buttons start leaving before the round menu shrinks.
            LeanTween.scale(GameRoundMenu,Vector3.zero,
            0.33f).setEase(LeanTweenType.easeInOutCubic).setDelay(0.15f);
        }
        else
            StartCoroutine(WaitOnDoneDeactive(0.1f));
    }

    IEnumerator WaitOnDoneDeactive(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        OnDoneDeactive();
    }

    /// <summary>
    /// Hides and resets PreviousPage, shows NextPage and records it in the game data, then runs
    /// ActiveUi; scene-changing pages start their scene load here instead of showing a page object.
    /// </summary>
    void OnDoneDeactive()
    {
        // Previous Page
        if (PreviousPage == MenuPage.MAIN)
        {
            MainMenuPage.SetActive(false);
        }
        else if (PreviousPage == MenuPage.STADIUM)
        {
            // A selection is reset only if it flagged a pending reset, and the flag is always
            // cleared afterwards.
            if (StadiumSelect.needReset)
                StadiumSelect.Reset();

            StadiumSelect.needReset = false;
            StadiumPage.SetActive(false);
            // The page's back handler is removed only when the page was left through that handler.
            if(isBackButton)BackNavigation.Instance.RemoveEvent();
        }
        else if (PreviousPage == MenuPage.TEAM)
        {
            if (TeamSelect.needReset)
                TeamSelect.Reset();

            TeamSelect.needReset = false;

            TeamPage.SetActive(false);
            if(isBackButton)BackNavigation.Instance.RemoveEvent();
        }
        else if (PreviousPage == MenuPage.TOUCH_TO_PLAY)
        {
            TouchToPlayText.transform.parent.gameObject.SetActive(false);
        }
        else if (PreviousPage == MenuPage.EFFECT)
        {
            if (EffectSelect.needReset)
                EffectSelect.Reset();

            EffectSelect.needReset = false;

            EffectPage.SetActive(false);
            EffectShowRoom.SetActive(false);
            EffectSelect.showCaseEffect.isOn = false;
            if(isBackButton)BackNavigation.Instance.RemoveEvent();
        }
        else if (PreviousPage == MenuPage.GAME_ROUND)
        {
            if (GameRoundSelect.needReset)
                GameRoundSelect.Reset();

            GameRoundPage.SetActive(false);
            if(isBackButton)BackNavigation.Instance.RemoveEvent();
        }

        // Next Page
        if (NextPage == MenuPage.MAIN)
        {
            // Storing the page in the game data lets Start, on a later load of this scene, tell
            // whether to skip the touch-to-play prompt.
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
            MainMenuPage.SetActive(true);
        }
       else if (NextPage == MenuPage.STADIUM)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.STADIUM;
            StadiumPage.SetActive(true);
            StadiumSelect.Load();
        }
        else if (NextPage == MenuPage.TEAM)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TEAM;
            TeamPage.SetActive(true);
            TeamSelect.Load();
        }
        else if (NextPage == MenuPage.TOUCH_TO_PLAY)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TOUCH_TO_PLAY;
            TouchToPlayText.transform.parent.gameObject.SetActive(true);
            TouchToPlayText.gameObject.SetActive(false);
            StartCoroutine(TouchToPlayDelay(0.5f));
        }
        else if (NextPage == MenuPage.EFFECT)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.EFFECT;
            EffectPage.SetActive(true);
            EffectShowRoom.SetActive(true);
            EffectSelect.Load();
        }
        else if (NextPage == MenuPage.SLOT_MECHINE)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.SLOT_MECHINE;
            // Back handlers are cleared before leaving the scene, so none of them outlives this
            // menu.
            BackNavigation.Instance.ClearDelegate();
            // The slot machine and inventory pages both open the inventory scene and differ only
            // in the page they store in the game data.
            LoadingManager.Instance.LoadLevel("InventoryScene", 0.8f);
        }
        else if (NextPage == MenuPage.INVENTORY_MENU)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.INVENTORY_MENU;
            BackNavigation.Instance.ClearDelegate();
            LoadingManager.Instance.LoadLevel("InventoryScene", 0.8f);
        }
        else if (NextPage == MenuPage.STORY_MODE)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.STORY_MODE;
            BackNavigation.Instance.ClearDelegate();
            LoadingManager.Instance.LoadLevel("StoryMode", 0.8f);
        }
        else if(NextPage == MenuPage.GAME_ROUND)
        {
            GameRoundPage.SetActive(true);
        }

        // ActiveUi still runs for scene-changing pages and sets CurrentPage to them, although only
        // the listed pages get in-transitions.
        ActiveUi();
    }

    /// <summary>
    /// The page back handlers below accept one press per transition: the flag blocks repeats until
    /// AddRegisterPage clears it on arrival at the destination page.
    /// </summary>
    void StadiumBack()
    {
        if(!isBackButton  && !isTransitioning){
        isBackButton =  true;
        StadiumSelect.OnBack();
        }
    }

    void TeamBack()
    {
        if(!isBackButton  && !isTransitioning){
        isBackButton =  true;
        TeamSelect.OnBack();
        }
    }

    /// <summary>
    /// Closes the settings overlay and removes the back handler OnSetting registered.
    /// </summary>
    void SettingBack()
    {
        SettingPage.gameObject.SetActive(false);
        BackNavigation.Instance.RemoveEvent();
    }

    /// <summary>
    /// On the main page a back press asks to quit the game, unless a transition or back navigation
    /// is in progress.
    /// </summary>
    void MainMenuBack()
    {
        if(!isBackButton  && !isTransitioning){
            GameFramework.Instance.ConfirmExit();                       
        }        
    }

    void EffectBack()
    {
        if(!isBackButton  && !isTransitioning){
        isBackButton =  true;
        EffectSelect.OnBack();
        }
    }

    void GameRoundBack()
    {
        if(!isBackButton  && !isTransitioning){
        isBackButton =  true;
            GameRoundSelect.OnBack();
        }
    }

    /// <summary>
    /// Runs when a page's in-transition finishes: on forward arrival it enables scrolling and
    /// registers the page's back handler, and on back arrival it only clears isBackButton.
    /// </summary>
    void AddRegisterPage()
    {
        // After a back press the destination keeps the handler registered on its earlier forward
        // visit, so registering again would stack a duplicate.
        if(!isBackButton){
         if(CurrentPage == MenuPage.TEAM)
        {
            TeamSelect.uiScrolling.Interactable = true;
            BackNavigation.Instance.RegisterEvent(TeamBack);
        }
        else if(CurrentPage == MenuPage.STADIUM)
        {
            StadiumSelect.uiScrolling.Interactable = true;
            BackNavigation.Instance.RegisterEvent(StadiumBack);
        }
        else if(CurrentPage == MenuPage.EFFECT)
        {
            EffectSelect.uiScrolling.Interactable = true;
            BackNavigation.Instance.RegisterEvent(EffectBack);
        }
        else if(CurrentPage == MenuPage.GAME_ROUND)
        {
            // The game round page has no scroll list to unlock.
            BackNavigation.Instance.RegisterEvent(GameRoundBack);
        }
        }else
        isBackButton = false;

        // Cleared in both cases, so back presses and the guards above work again.
        isTransitioning = false;
    }

    /// <summary>
    /// Shows the prompt text only after the panel has been visible for the given wait.
    /// </summary>
    IEnumerator TouchToPlayDelay(float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        TouchToPlayText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Makes NextPage current and plays its in-transition; the element given onActived decides when
    /// AddRegisterPage runs.
    /// </summary>
    void ActiveUi()
    {
        CurrentPage = NextPage;

        if (NextPage == MenuPage.MAIN)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, GameDataManager.Instance.GameData.AudioChannelUISFX);
            rollSpikeLogoAnimation.TransitionIn();
            uiSystem.ActivateUI(true, null, "PlayButton");
            uiSystem.ActivateUI(true, null, "StoryModeButton");
            uiSystem.ActivateUI(true, null, "InventoryButton");
            uiSystem.ActivateUI(true, null, "LuckyDrawButton");
            uiSystem.ActivateUI(true, null, "AchievementButton");
            uiSystem.ActivateUI(true, null, "LeaderboardButton");
            uiSystem.ActivateUI(true, null, "TutorialButton");
            uiSystem.ActivateUI(true, null, "SettingButton");
            uiSystem.ActivateUI(true, onActived, "FacebookButton");
            uiSystem.ActivateUI(true, null, "ExitButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "FacebookButton");

            // The main page's extra events start half a second after the buttons begin appearing.
            LeanTween.delayedCall(0.5f,OnEnterMainUIEvents);
        }
        else if (NextPage == MenuPage.STADIUM)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        
            uiSystem.ActivateUI(true, null, "StadiumIn");
            uiSystem.ActivateUI(true, null, "StadiumTitle");
            uiSystem.ActivateUI(true, onActived, "StadiumButton");
            uiSystem.ActivateUI(true, null, "TryOutButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "StadiumButton");

            // Coming back from the team page is a back navigation, when AddRegisterPage does not
            // unlock scrolling, so it is unlocked here after one second instead.
            if(PreviousPage != MenuPage.TEAM)
                StartCoroutine(SwitchOnInput(StadiumSelect.uiScrolling, 1f));

            // The container starts at zero scale and grows to full size after the one-second
            // delay, once the buttons have moved in.
            StadiumSelect.StadiumPreview.gameObject.transform.parent.transform.parent.transform.localScale =
                new Vector3(0f, 0f, 0f);

            LeanTween.scale(StadiumSelect.StadiumPreview.gameObject.transform.parent.transform.parent.gameObject.GetComponent<RectTransform>(),
             new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutCubic).setDelay(1f);

        }
        else if (NextPage == MenuPage.TEAM)
        {

            // Refreshes the team page for the player slot set before navigating, for example
            // PLAYER_1 from OnPlay.
            TeamSelect.Switch(TeamSelect.playerSlot);
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        
            uiSystem.ActivateUI(true, null, "TeamIn");
            uiSystem.ActivateUI(true, onActived, "TeamButton");
            uiSystem.ActivateUI(true, null, "InfoStats");
            uiSystem.ActivateUI(true, null, "TeamTitle");
            uiSystem.ActivateUI(true, null, "TryOutButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "TeamButton");

            // Only arrival from the main page is forward; any other source is a back navigation
            // and needs this delayed unlock.
            if(PreviousPage != MenuPage.MAIN)
                StartCoroutine(SwitchOnInput(TeamSelect.uiScrolling, 1f));

            // Alpha is set to zero first so the following fade always starts from fully
            // transparent.
            TeamSelect.TeamPreview.color = new Color(TeamSelect.TeamPreview.color.r, TeamSelect.TeamPreview.color.g, TeamSelect.TeamPreview.color.b,0f);

            LeanTween.alpha(TeamSelect.TeamPreview.gameObject.GetComponent<RectTransform>(),
             1f,0.33f).setEase(LeanTweenType.easeInCubic).setDelay(1f);


                LeanTween.alpha(TeamSelect.TeamPreview.transform.GetChild(0).gameObject.GetComponent<RectTransform>(),
         1f,0.33f).setEase(LeanTweenType.easeInCubic).setDelay(1f);
        }
        else if (NextPage == MenuPage.EFFECT)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        
            uiSystem.ActivateUI(true, null, "EffectIn");
            uiSystem.ActivateUI(true, null, "EffectTitle");
            uiSystem.ActivateUI(true, onActived, "EffectButton");
            uiSystem.ActivateUI(true, null, "TryOutButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "EffectButton");


            // Stadium is the forward source for this page; arrivals from elsewhere are back
            // navigations and unlock scrolling here.
            if(PreviousPage != MenuPage.STADIUM)
                StartCoroutine(SwitchOnInput(EffectSelect.uiScrolling, 1f));


            EffectSelect.Preview.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            // The showcase ball is reset before the preview grows, and the effect is switched on
            // only when the grow finishes.
            EffectSelect.showCaseEffect.ResetBall();

            LeanTween.scale(EffectSelect.Preview.gameObject.GetComponent<RectTransform>(),
                  new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutCubic).setDelay(1f).onComplete +=
                () => { EffectSelect.showCaseEffect.isOn = true; };
        }
        else if (NextPage == MenuPage.GAME_ROUND)
        {
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.75f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        
            uiSystem.ActivateUI(true, null, "GameRoundTitle");
            uiSystem.ActivateUI(true, onActived, "GameRoundButton");
            uiSystem.RemoveOnCompleteTransition(onActived, "GameRoundButton");

            // The round menu starts collapsed and grows after half a second, mirroring the delayed
            // shrink in DeactiveUi.
            GameRoundMenu.localScale = new Vector3(0f, 0f, 0f);

            LeanTween.scale(GameRoundMenu,
                  new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeInOutCubic).setDelay(0.5f);
        }
    }

    /// <summary>
    /// Re-enables a scroll list after a delay; the two overloads take the two scroll component
    /// types.
    /// </summary>
    IEnumerator SwitchOnInput(UiScrolling ui, float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        ui.Interactable = true;
    }

    IEnumerator SwitchOnInput(UiScrolling2 ui, float waitingTime)
    {
        yield return new WaitForSeconds(waitingTime);
        ui.Interactable = true;
    }

    void TurnOnStadiumInput()
    {
        StadiumSelect.uiScrolling.Interactable = true;
    }

    /// <summary>
    /// Logs each selection with the time spent choosing it, stores the match setup in the game data
    /// and loads the game scene.
    /// </summary>
    public void onLoadGameScene()
    {
        StatisticsManager.Instance.LogMenuEvent<int>(AnalyticsMenuEvent.CharacterSelection, TeamSelect.GetTeam1.TeamID);
        StatisticsManager.Instance.LogMenuEvent<float>(AnalyticsMenuEvent.CharacterSelection, TimeSpanOnTeam);
        StatisticsManager.Instance.LogMenuEvent<int>(AnalyticsMenuEvent.StadiumSelection, StadiumSelect.getStadium.StadiumID);
        StatisticsManager.Instance.LogMenuEvent<float>(AnalyticsMenuEvent.StadiumSelection, TimeSpanOnStadium);
        StatisticsManager.Instance.LogMenuEvent<int>(AnalyticsMenuEvent.BallEffectSelection, EffectSelect.getEffectPackages.ID);
        StatisticsManager.Instance.LogMenuEvent<float>(AnalyticsMenuEvent.BallEffectSelection, TimeSpanOnBallEffect);
        StatisticsManager.Instance.LogMenuEvent<string>(AnalyticsMenuEvent.GameRoundModeSelection, GameRoundSelect.GetRound.ToString());
        StatisticsManager.Instance.LogMenuEvent<float>(AnalyticsMenuEvent.GameRoundModeSelection, TimeSpanOnGameRound);
        AudioManager.Instance.Stop(string.Empty, string.Empty);
        // NextPage becomes NONE after the out-transition starts, so the OnDoneDeactive it triggers
        // opens no page while the game scene loads.
        DeactiveUi(NextPage);
        NextPage = MenuPage.NONE;
        GameDataManager.Instance.GameData.Team1 = TeamSelect.GetTeam1;
        GameDataManager.Instance.GameData.Team2 = TeamSelect.GetTeam2;
        GameDataManager.Instance.GameData.Stadium = StadiumSelect.getStadium;
        GameDataManager.Instance.GameData.EffectPackage1 = EffectSelect.getEffectPackages;
        // The second team's effect package comes from that team's own EffectID rather than from
        // the effect selection.
        GameDataManager.Instance.GameData.EffectPackage2 = dataBaseManager.EffectDatabase.GetPackage(TeamSelect.GetTeam2.EffectID);
        GameDataManager.Instance.GameData.GameRoundMode = GameRoundSelect.GetRound;
        GameDataManager.Instance.GameData.GamePlayMode = GamePlayMode.INGAME;
        BackNavigation.Instance.Clear();
        BackNavigation.Instance.ClearDelegate();
        LoadingManager.Instance.LoadLevel("GameScene", 0.8f);
    }

    /// <summary>
    /// Starts the tutorial in the game scene, bypassing team, stadium and effect selection and
    /// their analytics.
    /// </summary>
    public void OnTutorial()
    {
        BackNavigation.Instance.Clear();
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, "UISFX");
        DeactiveUi(NextPage);
        NextPage = MenuPage.NONE;
        CurrentPage = MenuPage.NONE;
        GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.TUTORIAL;
        GameDataManager.Instance.GameData.GamePlayMode = GamePlayMode.TUTORIAL;
        AudioManager.Instance.Stop(string.Empty, string.Empty);
        BackNavigation.Instance.ClearDelegate();
        LoadingManager.Instance.LoadLevel("GameScene", 0.8f);
    }

    /// <summary>
    /// Opens the settings overlay on top of the current page, growing it from zero scale over 0.15
    /// seconds, and registers SettingBack so back closes it.
    /// </summary>
    public void OnSetting()
    {
        BackNavigation.Instance.RegisterEvent(SettingBack);
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0f, "UISFX");
       
        SettingPage.gameObject.SetActive(true);
        Setting.localScale   = new Vector3(0f,0f,0f);
       
        LeanTween.scale(Setting,Vector3.one, 0.15f).setEase(LeanTweenType.easeInOutCubic);
    }

    public void OnExit()
    {
        GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        GameFramework.Instance.ConfirmExit();
    }

    // Update is called once per frame
    void Update()
    {


        if (CurrentPage == MenuPage.MAIN)
        {
            TimeSpanOnTeam = 0f;
            TimeSpanOnStadium = 0f;
            TimeSpanOnBallEffect = 0f;
            TimeSpanOnGameRound = 0f;
        }
        else if (CurrentPage == MenuPage.TEAM)
        {
            // Page time uses scaled deltaTime, while the try-out countdowns below use
            // unscaledDeltaTime and keep running under a changed time scale.
            TimeSpanOnTeam += Time.deltaTime;

            for (int i = 0; i < TeamSelect.TryOutClassList.Count; i++)
            {

                // Only locked try-outs with time left count down, so TimeUp fires once, on the
                // frame the time first reaches zero; for example, 0.01 seconds left and a
                // 0.016-second frame leaves -0.006 and triggers it.
                if (!TeamSelect.TryOutClassList[i].isUnlock && TeamSelect.TryOutClassList[i].TimeRemaining > TimeSpan.Zero)
                {
                    TeamSelect.TryOutClassList[i].TimeRemaining -= TimeSpan.FromSeconds((float)Time.unscaledDeltaTime);

                    if (TeamSelect.TryOutClassList[i].TimeRemaining <= TimeSpan.Zero)
                    {
                        TeamSelect.TimeUp(i);
                    }
                }
            }

        }
        else if (CurrentPage == MenuPage.STADIUM)
        {
            TimeSpanOnStadium += Time.deltaTime;

            for (int i = 0; i < StadiumSelect.TryOutClassList.Count; i++)
            {

                if (!StadiumSelect.TryOutClassList[i].isUnlock && StadiumSelect.TryOutClassList[i].TimeRemaining > TimeSpan.Zero)
                {
                    StadiumSelect.TryOutClassList[i].TimeRemaining -= TimeSpan.FromSeconds((float)Time.unscaledDeltaTime);

                    if (StadiumSelect.TryOutClassList[i].TimeRemaining <= TimeSpan.Zero)
                    {
                        StadiumSelect.TimeUp(i);
                    }
                }
            }
        }
        else if (CurrentPage == MenuPage.EFFECT)
        {
            TimeSpanOnBallEffect += Time.deltaTime;

            for (int i = 0; i < EffectSelect.TryOutClassList.Count; i++)
            {

                if (!EffectSelect.TryOutClassList[i].isUnlock && EffectSelect.TryOutClassList[i].TimeRemaining > TimeSpan.Zero)
                {
                    EffectSelect.TryOutClassList[i].TimeRemaining -= TimeSpan.FromSeconds((float)Time.unscaledDeltaTime);

                    if (EffectSelect.TryOutClassList[i].TimeRemaining <= TimeSpan.Zero)
                    {
                        EffectSelect.TimeUp(i);
                    }
                }
            }
        }
        else if (CurrentPage == MenuPage.GAME_ROUND)
        {
            TimeSpanOnGameRound += Time.deltaTime;
        }
        else if (CurrentPage == MenuPage.TOUCH_TO_PLAY)
        {
            fadingTime += Time.deltaTime;
            // The alpha ping-pongs between 0 and 1, overshooting each bound by at most one frame's
            // step before the direction flips.
            if (TouchToPlayText.color.a >= 1)
                fading = true;
            else if (TouchToPlayText.color.a <= 0)
                fading = false;
            if (fading)
                TouchToPlayText.color -= new Color(0f, 0f, 0f, Time.deltaTime * blinkSpeed);
            else
                TouchToPlayText.color += new Color(0f, 0f, 0f, Time.deltaTime * blinkSpeed);

        }
    }

    public RollSpikeLogoAnimation rollSpikeLogoAnimation;
    public Canvas canvas;
    public UnlockSystem unlockSystem;
    public TryOut tryOutMenu;


    /// <summary>
    /// Runs the conditional event check a further 0.7 seconds later and fixes the coin bar in its
    /// static state while the main page is shown.
    /// </summary>
    void OnEnterMainUIEvents()
    {
        LeanTween.delayedCall(0.7f,conditionalEventManager.DoCheck);
        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Static);
    }

    /// <summary>
    /// Switches the coin bar back to its dynamic visibility.
    /// </summary>
    void OnExitMainUIEvents()
    {
        CoinUISystem.Instance.SetCoinBarVisibility(CoinBarVisibilityState.Dynamic);
    }

}
