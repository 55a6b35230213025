/*
 * Runs a scrolling stadium picker in which locked stadiums can be played during a timed try-out.
 * Initialization copies the stadium IDs, lets Load build one TryOutClass per stadium in
 * StadiumIDList order, hooks the scroll events and builds the scroll view. OnSelectedCurrent sets
 * the main slot's preview, title and try-out menu, and the try-out menu calls back into
 * TryUnlockItem and TryLockItem. OnNext stores the chosen index for getStadium and opens the
 * EFFECT page; OnBack clears it and returns to TEAM.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix;
using Galretix.Framework.Util;

public class StadiumSelection : MonoBehaviour
{
    // Public fields for setting UI components and configurations
    public UiScrolling2 uiScrolling;
    public GameObject SlotTemplate;
    public GameObject UiTemplate;
    public int StartingDataIndex;
    public StadiumDatabase StadiumDatabase;
    public Image StadiumPreview;
    public MainMenuScript mainMenu;
    public GameObject StadiumSelectionScrolling;
    public Text StadiumTitle;
    public Sprite LockStadium;
    public Sprite StadiumThumbnail;
    public GameObject NextButton;
    public int StartingSlotIndex = 3;

    // Boolean to indicate if a reset is needed
    public bool needReset;

    // Private fields for managing stadiums and related data
    private List<string> StadiumIDList = new List<string>();
    private float AntiSpamTimer;
    private ItemDatabase itemDataBase;
    public List<TryOutClass> TryOutClassList = new List<TryOutClass>();
    /// <summary>
    /// Index into StadiumIDList of the stadium confirmed by OnNext; -1 before that and after
    /// OnBack.
    /// </summary>
    private int StadiumID = -1;
    private ItemType itemType = ItemType.StadiumItem;
    private Hashtable TryOutTable = new Hashtable();

    // Property to set the item database
    public ItemDatabase SetIteamDataBase
    {
        set
        {
            itemDataBase = value;
        }
    }

    // Property to set the main menu script
    public MainMenuScript SetMainMenuScript
    {
        set
        {
            this.mainMenu = value;
        }
    }

    // Property to set the stadium database
    public StadiumDatabase SetStadiumDatabase
    {
        set
        {
            this.StadiumDatabase = value;
        }
    }

    // Method to initialize the stadium selection UI
    public void Initialization()
    {
        // itemDataBase and StadiumDatabase must be set first. Load runs before the scroll view
        // exists: while TryOutClassList is empty it takes the branch that builds entries without
        // touching uiScrolling.
        StadiumIDList = StadiumDatabase.GetStadiumIDList();
        Load();

        uiScrolling.OnDoubleClick += OnDoubleClick;
        uiScrolling.onScrolling += ScrollingSoundEffect;
        uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
        uiScrolling.OnSelectedPrevious += OnSelectedPervious;
        uiScrolling.OnUiCreated += OnCreated;
        uiScrolling.DisableAutoScrollingSound = true;

        GameObject scroll = uiScrolling.Load(StadiumIDList.Count, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, "Ui Scrolling: StadiumSelection");
        scroll.transform.SetParent(this.StadiumSelectionScrolling.gameObject.transform);
    }

    // Method to load try-out data for stadiums
    public void Load()
    {
        // Refresh path, for when the entries and scroll view exist. Entries are matched by
        // position with the database's try-out times, so both lists must share StadiumIDList's
        // length and order.
        if (TryOutClassList.Count > 0)
        {
            List<System.TimeSpan> _timeSpan = itemDataBase.GetItemsTryOutRemaining(itemType);
            for (int i = 0; i < TryOutClassList.Count; i++)
            {
                // TimeUp fires only when a stored positive time has run out, e.g. 30s stored and 0
                // now. An entry already at 0 was locked earlier and is left alone.
                if (TryOutClassList[i].TimeRemaining.TotalMilliseconds > 0)
                {
                    if (_timeSpan[i].TotalMilliseconds <= 0)
                    {
                        TimeUp(i);
                    }
                }

                TryOutClassList[i].TimeRemaining = _timeSpan[i];
            }

            // Re-applies the main slot's preview, lock state and try-out menu with the new times.
            OnSelectedCurrent(uiScrolling.getUiComponentDataList[uiScrolling.GetMainSlot], uiScrolling.GetMainIndex);
        }
        else
        {
            List<System.TimeSpan> _timeSpan = itemDataBase.GetItemsTryOutRemaining(itemType);
            for (int i = 0; i < _timeSpan.Count; i++)
            {
                TryOutClass _class = new TryOutClass();
                _class.TimeRemaining = _timeSpan[i];
                // isUnlock is read only here; the refresh path updates TimeRemaining alone.
                _class.isUnlock = itemDataBase.GetItem(itemType, StadiumIDList[i]).Unlock;
                TryOutClassList.Add(_class);
            }
        }
    }

    // Method to handle double-click events on stadiums
    private void OnDoubleClick(UiScrollEvent ui, int index)
    {
        if (!uiScrolling.IsSwaping)
        {
            if (uiScrolling.Interactable)
            {
                // Ignores taps on the slot that is already main, and all taps while swapping or
                // not interactable.
                if (uiScrolling.GetMainSlotUiScrollEvent != ui)
                {
                    uiScrolling.MoveUiSlotToMain(uiScrolling.GetUiSlot(ui), false);
                }
            }
        }
    }

    // Method to handle current stadium selection event
    private void OnSelectedCurrent(UiScrollEvent ui, int index)
    {
        // Child 2 is shown only while the slot is main; OnSelectedPervious hides it again.
        ui.transform.GetChild(2).gameObject.SetActive(true);

        if (!TryOutClassList[index].isUnlock)
        {
            // For a locked stadium, the try-out menu receives callbacks into TryUnlockItem and
            // TryLockItem for this stadium.
            mainMenu.tryOutMenu.AssignTryOutData(uiScrolling, itemType,
                StadiumIDList[index],
                delegate (UiScrollEvent uiScrollEvent, int _index, TryOutClass tryOutClass)
                {
                    TryUnlockItem(uiScrollEvent, _index, tryOutClass);
                }

                , delegate (UiScrollEvent uiScrollEvent, int _index)
                {
                    TryLockItem(uiScrollEvent, _index);
                }
            );

            // With no trial time left, show the lock sprite and overlay and offer the try button.
            // Otherwise show the real preview with the remaining-time bar.
            if (TryOutClassList[index].TimeRemaining.TotalMilliseconds <= 0)
            {
                StadiumPreview.sprite = LockStadium;
                StadiumPreview.transform.GetChild(0).gameObject.SetActive(true);
                mainMenu.tryOutMenu.ShowTryButton();
            }
            else
            {
                StadiumPreview.sprite = StadiumDatabase.GetStadiumData(StadiumIDList[index]).StadiumPreview;
                mainMenu.tryOutMenu.ShowRemainingBar(TryOutClassList[index].TimeRemaining);
                StadiumPreview.transform.GetChild(0).gameObject.SetActive(false);
            }
        }
        else
        {
            StadiumPreview.sprite = StadiumDatabase.GetStadiumData(StadiumIDList[index]).StadiumPreview;
            StadiumPreview.transform.GetChild(0).gameObject.SetActive(false);
            mainMenu.tryOutMenu.TurnOff();
        }

        StadiumTitle.text = StadiumDatabase.GetStadiumData(StadiumIDList[index]).StadiumNickName;
    }

    // Method to handle previous stadium selection event
    private void OnSelectedPervious(UiScrollEvent ui, int index)
    {
        ui.transform.GetChild(2).gameObject.SetActive(false);
    }

    // Method to handle event when a stadium UI element is created
    private void OnCreated(UiScrollEvent ui, int index)
    {
        Image _image = ui.transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Image>();
        _image.sprite = StadiumDatabase.GetStadiumData(StadiumIDList[index]).StadiumThumbnail;
        _image.SetNativeSize();

        // The lock overlay (child 1) is turned on only for a stadium that is neither unlocked nor
        // in a running trial.
        if (!TryOutClassList[index].isUnlock)
        {
            if (!(TryOutClassList[index].TimeRemaining.TotalMilliseconds > 0))
            {
                ui.transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }

    // Event handler for the "Next" button click
    public void OnNext()
    {
        int _slot = uiScrolling.GetMainIndex;
        // The main index picks both the database's stadium ID and the TryOutClassList entry, so
        // those lists must follow StadiumIDList's order.
        string _id = itemDataBase.GetItemIDList(itemType)[_slot];

        // Proceeds when the stadium is bought or its trial still has time. Otherwise it opens the
        // try-out offer, which is not throttled.
        if (itemDataBase.GetItem(itemType, _id).Unlock || TryOutClassList[_slot].TimeRemaining.TotalMilliseconds > 0)
        {
            // One-second throttle: a press at t=5.0 blocks further Next or Back presses until t
            // passes 6.0.
            if (Time.time > AntiSpamTimer)
            {
                mainMenu.tryOutMenu.TurnOff();
                AntiSpamTimer = Time.time + 1.0f;
                GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
                GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
                // Stored so getStadium returns this stadium.
                StadiumID = uiScrolling.GetMainIndex;

                mainMenu.Load(MenuPage.EFFECT);
            }
        }
        else
        {
            mainMenu.tryOutMenu.OnTryOut();
        }
    }

    // Event handler for the "Back" button click
    public void OnBack()
    {
        if (Time.time > AntiSpamTimer)
        {
            mainMenu.tryOutMenu.TurnOff();
            AntiSpamTimer = Time.time + 1.0f;
            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
            GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

            // Clears the confirmed stadium and raises needReset, which this class itself never
            // reads.
            StadiumID = -1;
            needReset = true;
            mainMenu.isBackButton = true;
            mainMenu.Load(MenuPage.TEAM);
        }
    }

    // Event handler for scrolling through stadiums
    public void ScrollingSoundEffect()
    {
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
    }

    // Property to get the currently selected stadium data
    public StadiumData getStadium
    {
        get
        {
            // Valid only after OnNext has stored an index, since StadiumID is -1 before that and
            // after OnBack.
            return StadiumDatabase.GetStadiumData(StadiumIDList[StadiumID]);
        }
    }

    // Method to reset the stadium selection UI
    public void Reset()
    {
        uiScrolling.Reset();
    }

    // Method to reset the try out progress of a locked stadium
    private void TryUnlockItem(UiScrollEvent ui, int index, TryOutClass tryOutClass)
    {
        // Starts a full trial, then restores the thumbnail and hides the lock overlay on every
        // built slot showing this data index. A positive MaxTryOutTime sends the refresh below to
        // the remaining-bar branch.
        TryOutClassList[index].TimeRemaining = ItemData.MaxTryOutTime;
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (uiScrolling.getUiComponentDataList[i].Index == ui.Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Image>().sprite = StadiumDatabase.GetStadiumData(StadiumIDList[index]).StadiumThumbnail;
                uiScrolling.getUiComponentDataList[i].transform.GetChild(1).gameObject.SetActive(false);
            }

        }

        OnSelectedCurrent(ui, index);
    }

    // Method to handle trying and locking a stadium
    private void TryLockItem(UiScrollEvent ui, int index)
    {
        // Puts the locked thumbnail and overlay back on matching slots without changing
        // TimeRemaining, so the refresh uses the stored time.
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (uiScrolling.getUiComponentDataList[i].Index == ui.Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Image>().sprite = StadiumThumbnail;
                uiScrolling.getUiComponentDataList[i].transform.GetChild(1).gameObject.SetActive(true);
            }
        }

        OnSelectedCurrent(ui, index);
    }

    // Method to handle the time-up event for a stadium
    public void TimeUp(int index)
    {
        // Same lock visuals as TryLockItem, matched by data index, but without refreshing the main
        // view; Load does that after its loop.
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (index == uiScrolling.getUiComponentDataList[i].Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Image>().sprite = StadiumThumbnail;
                uiScrolling.getUiComponentDataList[i].transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }
}
