/*
 * Runs a scrolling picker of effect packages that tracks try-out time. The three setters must run
 * before Initialization, because it reads the effect database and Load reads the item database.
 * Load keeps TryOutClassList in step with the item database's remaining try-out times. The
 * scroller's events then drive the preview, the name label, the lock overlay and the try-out menu.
 * The try-out menu is given TryUnlockItem and TryLockItem as callbacks, and both re-run
 * OnSelectedCurrent. OnNext either stores the chosen index in EffectID and opens the game round
 * page, or opens the try-out prompt.
 */
using UnityEngine;
using Galretix.Framework.Util;
using Galretix.Framework.NorroNor;
using System.Collections.Generic;
using System;

public class EffectSelection : MonoBehaviour
{
    #region Public Fields
    public UiScrolling2 uiScrolling;
    public GameObject SlotTemplate;
    public GameObject UiTemplate;

    /// <summary>
    /// Passed to uiScrolling.Load, together with StartingSlotIndex, as the data index and slot
    /// index the scroller starts on.
    /// </summary>
    public int StartingDataIndex;
    public int StartingSlotIndex = 3;
    public GameObject EffectSelectionScrolling;
    public GameObject NextButton;
    public bool needReset;
    public ShowCaseEffectManager showCaseEffect;
    public GameObject Preview;
    public Sprite Default;
    public GameObject Lock;

    public UnityEngine.UI.Text EffectName;
    #endregion

    #region Private Fields
    private EffectDatabase EffectPackageDatabase;
    private MainMenuScript mainMenu;
    /// <summary>
    /// -1 means no effect is chosen yet. OnNext sets it to the main index, OnBack resets it, and
    /// getEffectPackages reads it.
    /// </summary>
    private int EffectID = -1;
    private ItemDatabase itemDataBase;
    List<string> EffectPackageIDList = new List<string>();

    /// <summary>
    /// Shared by OnNext and OnBack, so a press of either within one second of the last accepted
    /// press is ignored.
    /// </summary>
    private float AntiSpamTimer = 0f;
    /// <summary>
    /// Only while this is true does selecting a slot load the package into the showcase.
    /// </summary>
    private bool isInstand = true;
    ItemType itemType = ItemType.EffectItem;

    /// <summary>
    /// One entry per item, in the same order as EffectPackageIDList, holding its unlock flag and
    /// remaining try-out time.
    /// </summary>
    public List<TryOutClass> TryOutClassList = new List<TryOutClass>();

    #endregion

    public ItemDatabase SetIteamDataBase
    {
        set
        {
            itemDataBase = value;
        }
    }
    public MainMenuScript SetMainMenuScript
    {
        set
        {
            mainMenu = value;
        }
    }
    public EffectDatabase SetEffectPackageDatabase
    {
        set
        {
            EffectPackageDatabase = value;
        }
    }

    // Use this for initialization
    /// <summary>
    /// Initialize UI slot and UI in scroller
    /// </summary>
    public void Initialization()
    {
        // Needs EffectPackageDatabase and itemDataBase to have been set through their setters
        // first.
        EffectPackageIDList = EffectPackageDatabase.GetPackageIDList;
        // Load must run before uiScrolling.Load, because OnCreated reads TryOutClassList for every
        // slot as the scroller builds it.
        Load();

        uiScrolling.OnDoubleClick += new System.Action<UiScrollEvent, int>(OnDoubleClick);
        uiScrolling.onScrolling += ScrollingSoundEffect;
        uiScrolling.OnSelectedCurrent += new System.Action<UiScrollEvent, int>(OnSelectedCurrent);
        uiScrolling.OnSelectedPrevious += new System.Action<UiScrollEvent, int>(OnSelectedPervious);
        uiScrolling.OnUiCreated += new System.Action<UiScrollEvent, int>(OnCreated);

        // Scroll sound comes from the onScrolling handler instead, so the scroller's own sound is
        // turned off.
        uiScrolling.DisableAutoScrollingSound = true;

        GameObject View = uiScrolling.Load(EffectPackageIDList.Count, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, "Ui Scrolling: StadiumSelection");
        View.transform.SetParent(EffectSelectionScrolling.gameObject.transform);
    }
    /// <summary>
    /// On the first call it builds one TryOutClass per time span. On later calls it refreshes the
    /// existing entries and re-applies the current selection.
    /// </summary>
    public void Load()
    {
        if (TryOutClassList.Count > 0)
        {
            List<TimeSpan> timeSpans = itemDataBase.GetItemsTryOutRemaining(itemType);
            for (int i = 0; i < TryOutClassList.Count; i++)
            {
                // For example, an entry that held 30 s while the fresh span is 0 has just run out,
                // so TimeUp shows its overlay again. An entry that was already at 0 is skipped,
                // because OnCreated showed its overlay when the slot was built.
                if (TryOutClassList[i].TimeRemaining.TotalMilliseconds > 0)
                {
                    if (timeSpans[i].TotalMilliseconds <= 0)
                    {
                        TimeUp(i);
                    }
                }
                TryOutClassList[i].TimeRemaining = timeSpans[i];

            }
            // Re-running the selection handler updates the Lock object and the try-out menu with
            // the refreshed times.
            OnSelectedCurrent(uiScrolling.getUiComponentDataList[uiScrolling.GetMainSlot], uiScrolling.GetMainIndex);
        }
        else
        {
            List<TimeSpan> timeSpans = itemDataBase.GetItemsTryOutRemaining(itemType);
            // Reads EffectPackageIDList with the same index, so the database's time spans are
            // expected in the same order as the package IDs.
            for (int i = 0; i < timeSpans.Count; i++)
            {
                TryOutClass tryOutClass = new TryOutClass();
                tryOutClass.TimeRemaining = timeSpans[i];
                tryOutClass.isUnlock = itemDataBase.GetItem(itemType, EffectPackageIDList[i]).Unlock;
                TryOutClassList.Add(tryOutClass);
            }
        }
    }
    #region Methods
    /// <summary>
    /// Detect double click when UI is pressed
    /// </summary>
    private void OnDoubleClick(UiScrollEvent ui, int index)
    {
        if (uiScrolling.IsSwaping == false && uiScrolling.Interactable == true)
        {
            int MainIndex = uiScrolling.GetMainIndex;
            if (MainIndex != index)
            {
                uiScrolling.MoveUiSlotToMain(uiScrolling.GetUiSlot(ui), false);
            }
        }
    }

    /// <summary>
    /// Called by the scroller when a slot becomes the main one. TryUnlockItem, TryLockItem and Load
    /// also call it to refresh the same UI.
    /// </summary>
    private void OnSelectedCurrent(UiScrollEvent ui, int index)
    {
        if (isInstand)
        {
            showCaseEffect.LoadEffectPackages(EffectPackageDatabase.GetPackage(EffectPackageIDList[index]));
        }
        // Child 2 marks the current slot; OnSelectedPervious hides it again.
        ui.transform.GetChild(2).gameObject.SetActive(true);
        EffectName.text = EffectPackageDatabase.GetPackage(EffectPackageDatabase.GetPackageIDList[index]).PackageName;

        // Locked items hand the try-out menu this item's ID and the two callbacks it calls back
        // with the slot and index.
        if (TryOutClassList[index].isUnlock == false)
        {

            int newindex = index;
            mainMenu.tryOutMenu.AssignTryOutData(uiScrolling, itemType, EffectPackageIDList[newindex], delegate (UiScrollEvent uiScrollEvent, int _index, TryOutClass tryOutClass) { this.TryUnlockItem(uiScrollEvent, _index, tryOutClass); }, delegate (UiScrollEvent uiScrollEvent, int _index) { this.TryLockItem(uiScrollEvent, _index); });

            // With no time left, the lock and the try button are shown. With time left, a bar
            // shows the remaining time and the lock is hidden.
            if (TryOutClassList[index].TimeRemaining.TotalMilliseconds <= 0)
            {
                mainMenu.tryOutMenu.ShowTryButton();
                Lock.SetActive(true);
            }
            else
            {
                mainMenu.tryOutMenu.ShowRemainingBar(TryOutClassList[index].TimeRemaining);
                Lock.SetActive(false);
            }
        }
        else
        {
            mainMenu.tryOutMenu.TurnOff();
            Lock.SetActive(false);
        }
    }

    private void OnSelectedPervious(UiScrollEvent ui, int index)
    {
        ui.transform.GetChild(2).gameObject.SetActive(false);
    }

    /// <summary>
    /// Child 0 holds the preview image. Child 1 is turned on only for items that are locked and
    /// have no try-out time left.
    /// </summary>
    private void OnCreated(UiScrollEvent ui, int index)
    {
        UnityEngine.UI.Image image = ui.transform.GetChild(0).GetComponentInChildren<UnityEngine.UI.Image>();
        image.sprite = EffectPackageDatabase.GetPackage(EffectPackageDatabase.GetPackageIDList[index]).PreviewSprite;

        if (TryOutClassList[index].isUnlock == false)
        {
            if (TryOutClassList[index].TimeRemaining.TotalMilliseconds <= 0)
            {
                ui.transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The item can be played if it is unlocked or has try-out time remaining. Otherwise the press
    /// opens the try-out offer.
    /// </summary>
    public void OnNext()
    {
        int mainIndex = uiScrolling.GetMainIndex;
        string ItemID = itemDataBase.GetItemIDList(itemType)[mainIndex];
        if (itemDataBase.GetItem(itemType, ItemID).Unlock == true || TryOutClassList[mainIndex].TimeRemaining.TotalMilliseconds > 0)
        {
            if (Time.time > AntiSpamTimer)
            {
                mainMenu.tryOutMenu.TurnOff();
                AntiSpamTimer = Time.time + 1f;

                GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
                GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

                // EffectID is what getEffectPackages later uses to return the chosen package.
                EffectID = uiScrolling.GetMainIndex;
                mainMenu.Load(MenuPage.GAME_ROUND);
            }
        }
        else
        {
            mainMenu.tryOutMenu.OnTryOut();
        }
    }

    public void OnBack()
    {
        if (Time.time > AntiSpamTimer)
        {
            mainMenu.tryOutMenu.TurnOff();
            AntiSpamTimer = Time.time + 1f;

            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

            EffectID = -1;
            // needReset and isBackButton are read by code outside this class once the stadium page
            // loads.
            needReset = true;
            mainMenu.isBackButton = true;
            mainMenu.Load(MenuPage.STADIUM);
        }
    }

    public void ScrollingSoundEffect()
    {
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
    }
    #endregion

    #region Get
    /// <summary>
    /// EffectID must have been set by OnNext; it is -1 after OnBack and before any selection.
    /// </summary>
    public EffectPackages getEffectPackages
    {
        get
        {
            return EffectPackageDatabase.GetPackage(EffectPackageIDList[EffectID]);
        }
    }

    #endregion

    public void Reset()
    {
        uiScrolling.Reset();
    }

    #region TryOut
    /// <summary>
    /// Gives the item the full try-out time, hides child 1 on every slot showing this data index,
    /// and then re-runs selection so the bar replaces the lock.
    /// </summary>
    private void TryUnlockItem(UiScrollEvent ui, int index, TryOutClass tryOutClass)
    {
        TryOutClassList[index].TimeRemaining = ItemData.MaxTryOutTime;

        // The scroller may hold several slots with the same data index, so every match is updated.
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (uiScrolling.getUiComponentDataList[i].Index == ui.Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        OnSelectedCurrent(ui, index);
    }

    /// <summary>
    /// Reverses TryUnlockItem: child 1 is shown again on matching slots, then selection is
    /// refreshed.
    /// </summary>
    private void TryLockItem(UiScrollEvent ui, int index)
    {
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (uiScrolling.getUiComponentDataList[i].Index == ui.Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(1).gameObject.SetActive(true);
            }
        }
        OnSelectedCurrent(ui, index);
    }

    /// <summary>
    /// Called from Load when an item's try-out time has just reached zero.
    /// </summary>
    public void TimeUp(int index)
    {
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (index == uiScrolling.getUiComponentDataList[i].Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }
    #endregion
}
