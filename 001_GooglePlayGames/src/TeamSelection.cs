/*
 * Lets two players pick teams in turn from a scrolling list, with try-out time and in-app purchase
 * as ways to use locked teams. Initialization needs the team database, item database and main menu
 * setters first. It reads the team IDs, builds per-team try-out state in Load, subscribes the
 * scroll callbacks and loads the list. teamIDList, TryOutClassList and the scroll data indices
 * share one index space. When a slot becomes main, OnSelectedCurrent picks a purchase, expired
 * try-out, active try-out or unlocked view. OnNext and OnBack move through player 1, player 2 and
 * the stadium page.
 */
using HutongGames.PlayMaker;
using Galretix.Framework.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class TeamSelection : MonoBehaviour
{
	#region Game Variables
	public UiScrolling2 uiScrolling;
	
	public GameObject SlotTemplate;
	public GameObject UiTemplate;
	
	public int StartingDataIndex = 0;
	public int StartingSlotIndex = 3;
	
	private TeamDatabase teamDatabase;
	
	public Text StrengthTextBox;
	public Text AgilityTextBox;
	public Text IntellegentTextBox;
	public Text CountryTextBox;
	
	public Image StrengthBar; 
	public Image AgilityBar;
	public Image IntellegentBar;
	
	public Image TeamPreview;
	
	public PlayerSlot playerSlot;
	
	public GameObject Title1;
	public GameObject Title2;
	
	private MainMenuScript mainMenu;
    public MainMenuScript SetMainMenuScript
    {
        set
        {
            mainMenu = value;
        }
    }
	
	public GameObject TeamSelectionScrolling;
	
	/// <summary>
	/// Positions in teamIDList of the teams chosen by player 1 and player 2, read through GetTeam1
	/// and GetTeam2.
	/// </summary>
	private int Team1Index;
	private int Team2Index;
	
	/// <summary>
	/// OnNext and OnBack set needReset together with ResetIndex, the data index that Reset passes
	/// to uiScrolling.Reset.
	/// </summary>
	public bool needReset = false;
	private int ResetIndex;
	
	public GameObject StateOn;
	public GameObject StateOff;
	
	public Sprite LockTeam;
	
	public GameObject NextButton;
	
	/// <summary>
	/// OnNext and OnBack ignore presses until Time.time passes this value; each accepted press
	/// pushes it one second ahead.
	/// </summary>
	private float AntiSpamTimer = 0;
	
	#endregion
	#region Getter setter
	
	public TeamData GetTeam1
	{
		get
		{
			return teamDatabase.GetTeamData(teamIDList[Team1Index]);
		}
	}
	
	public TeamData GetTeam2
	{
		get
		{
			return teamDatabase.GetTeamData(teamIDList[Team2Index]);
		}
	}
	
	#endregion

	/// <summary>
	/// Team IDs from teamDatabase; entry i here matches TryOutClassList[i] and scroll data index i.
	/// </summary>
	private List<string> teamIDList = new List<string>();

    private ItemDatabase itemDataBase;
    public ItemDatabase SetIteamDataBase
    {
        set
        {
            itemDataBase = value;
        }
    }

    public TeamDatabase SetTeamDatabase
    {
        set{
            teamDatabase = value;
        }
    }

    /// <summary>
    /// Writes the same field as SetIteamDataBase.
    /// </summary>
    public ItemDatabase setItemDatabase{
        set{
            itemDataBase = value;
        }
    }

    public InfoPieChart pieChart;

    private ItemType itemType = ItemType.TeamItem;

    private ItemData itemData;

    public SpecialPurchaseMenu specialPurchaseMenu;

    public Image lockImage;

    public Sprite iapLockSprite;

    public Sprite normalLockSprite;

    private Hashtable TryOutTable = new Hashtable ();

    /// <summary>
    /// One try-out record per team, created on the first Load and refreshed on later calls.
    /// </summary>
    public List<TryOutClass> TryOutClassList = new List<TryOutClass>();

    public void Initialization()
    {
        // teamIDList must be filled before Load, because Load's first-run branch reads the Unlock
        // flag for each teamIDList entry.
        teamIDList = teamDatabase.GetTeamIDList ();

        Load ();

		uiScrolling.OnDoubleClick += OnDoubleClick;
        uiScrolling.onScrolling += ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious += OnSelectedPervious;
		uiScrolling.OnUiCreated += OnCreated;
		uiScrolling.DisableAutoScrollingSound = true;

        GameObject load = uiScrolling.Load (teamIDList.Count, SlotTemplate, UiTemplate,StartingSlotIndex,StartingDataIndex,"Ui Scrolling: TeamSelection");
		load.transform.SetParent (TeamSelectionScrolling.gameObject.transform);

    }

    public void Load()
    {
        // On later calls the list already exists, so records are updated in place rather than
        // rebuilt.
        if (TryOutClassList.Count > 0)
        {
            List<TimeSpan> tryOutsTime = itemDataBase.GetItemsTryOutRemaining(itemType);
            
            for (int i = 0; i < TryOutClassList.Count;i++ )
            {
                // A team whose stored time was positive but whose fresh time is zero or less has
                // just run out; for example 30 s stored and 0 s now calls TimeUp. A team already
                // at zero is skipped.
                if (TryOutClassList[i].TimeRemaining.TotalMilliseconds > 0)
                {
                    if (tryOutsTime[i].TotalMilliseconds <= 0)
                        TimeUp(i);
                }
                    
                TryOutClassList[i].TimeRemaining = tryOutsTime[i];
            }

            // Re-evaluates the main slot so the preview and menus reflect the refreshed times.
            OnSelectedCurrent(uiScrolling.getUiComponentDataList[uiScrolling.GetMainSlot], uiScrolling.GetMainIndex);
        }
        else
        {
            List<TimeSpan> tryOutsTime = itemDataBase.GetItemsTryOutRemaining(itemType);

            // First run: copies each remaining time and the item's Unlock flag, matching item i to
            // teamIDList[i].
            for (int i = 0; i < tryOutsTime.Count; i++)
            {
                TryOutClass c = new TryOutClass();
                c.TimeRemaining = tryOutsTime[i];
                c.isUnlock = itemDataBase.GetItem(itemType, teamIDList[i]).Unlock;

                TryOutClassList.Add(c);
            }
        }
    }
	
	public void State()
	{
		// With ShowCharacterInfo on, StateOff is shown and StateOn hidden; otherwise the reverse.
		if (Singleton<GameDataManager>.Instance.GameConfig.ShowCharacterInfo)
		{
			StateOn.SetActive(false);
			StateOff.SetActive(true);
		}
		else
		{
			StateOn.SetActive(true);
			StateOff.SetActive(false);
		}
	}
	
	void OnDoubleClick(UiScrollEvent ui,int index)
	{
		if (!uiScrolling.IsSwaping && uiScrolling.Interactable && uiScrolling.GetMainIndex != index)
			uiScrolling.MoveUiSlotToMain (uiScrolling.GetUiSlot (ui), false);
	}
	
	void OnSelectedCurrent(UiScrollEvent ui,int index)
	{ 
		// Child 4 marks the current slot, and OnSelectedPervious hides it again.
		ui.transform.GetChild (4).gameObject.SetActive (true);

        if (!TryOutClassList[index].isUnlock)
        {
            // Registers TryUnlockItem and TryLockItem as the try-out menu's callbacks for this
            // team.
            mainMenu.tryOutMenu.AssignTryOutData(uiScrolling, itemType, teamIDList[index], (uiScrollEvent, _index,tryOutClass) =>
            {
                TryUnlockItem(uiScrollEvent,_index,tryOutClass);
            }, (uiScrollEvent, _index) =>
            {
                TryLockItem(uiScrollEvent, _index);
            });

            ItemData data = itemDataBase.GetItem(ItemType.TeamItem, teamIDList[index]);

            // IAP is checked before try-out time. An IAP team always shows the purchase menu and
            // the IAP lock sprite, with a greyed preview.
            if (data.IAP)
            {    
                mainMenu.tryOutMenu.TurnOff();
                specialPurchaseMenu.SetActive(true);
                specialPurchaseMenu.SetProduct(data.IAPID);
                specialPurchaseMenu.SetButton((id) => {
                    OnSpeicalPurchase(id);   
                });
                LockedTeam(index);
                lockImage.sprite = iapLockSprite;
                lockImage.SetNativeSize(); 
            }
            else if (TryOutClassList[index].TimeRemaining.TotalMilliseconds <= 0)// no more try out times
            {
                specialPurchaseMenu.SetActive(false);
                LockedTeam(index);
                lockImage.sprite = normalLockSprite;
                lockImage.SetNativeSize();
                mainMenu.tryOutMenu.ShowTryButton();
            } 
            else
            {
                specialPurchaseMenu.SetActive(false);
                StatsAssign(index);
                mainMenu.tryOutMenu.ShowRemainingBar(TryOutClassList[index].TimeRemaining);
            }
        }else
        {
            // Unlocked teams hide both the purchase and try-out menus.
            specialPurchaseMenu.SetActive(false);
            mainMenu.tryOutMenu.TurnOff();
            StatsAssign(index);
        }
	}

    public void OnSpeicalPurchase(string id)
    {
        

        // When offline, a message box is shown instead of a purchase. When online, the purchase
        // result is routed to IAPPurchaseResult, with itemID and itemType swapped into that
        // method's parameter order.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MessageEvent message = MessageBox.ShowMessageOk(mainMenu.canvas, "Oops!", "Unable to purchase this item in offline mode. Please connect to the Internet and try again later.", (e) =>
            {
                GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
                MessageBox.Close(e);
                Singleton<BackNavigation>.Instance.RemoveEvent();
            });

            // The back-navigation handler also closes the message; both close paths call
            // RemoveEvent so the registration is dropped.
            Singleton<BackNavigation>.Instance.RegisterEvent(() =>
            {
                GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
                MessageBox.Close(message);
                Singleton<BackNavigation>.Instance.RemoveEvent();
            });
        }
        else
        {
            Singleton<IAPManager>.Instance.PurchaseProduct(id, (itemID, itemType, withEffect) =>
            {
                IAPPurchaseResult(itemType, itemID,withEffect);
            }, mainMenu.canvas);
        }
    }
	
	void OnSelectedPervious(UiScrollEvent ui,int index)
	{
		ui.transform.GetChild (4).gameObject.SetActive (false);
	}

    /// <summary>
    /// IAP teams put the flag in child 1, with child 3 as the lock shown until unlocked. Other
    /// teams use child 0 for the flag and show child 2 when locked with no try-out time; TimeUp,
    /// TryUnlockItem and TryLockItem later toggle that same child 2.
    /// </summary>
    void OnCreated(UiScrollEvent ui, int index)
    {
        ItemData data = itemDataBase.GetItem(ItemType.TeamItem, teamIDList[index]);
        if (data.IAP)
        {
            ui.transform.GetChild(0).gameObject.SetActive(false);
            ui.transform.GetChild(1).gameObject.SetActive(true);
            Image image = ui.transform.GetChild(1).transform.GetChild(0).GetComponentInChildren<Image>();
            image.sprite = teamDatabase.GetTeamData(teamIDList[index]).TeamFlag.FlagImage;

            if (!data.Unlock)
            {
                ui.transform.GetChild(3).gameObject.SetActive(true);
            }
        }
        else
        {
            Image image2 = ui.transform.GetChild(0).transform.GetChild(0).GetComponentInChildren<Image>();
            image2.sprite = teamDatabase.GetTeamData(teamIDList[index]).TeamFlag.FlagImage;

            if (!TryOutClassList[index].isUnlock)
            {
                if (TryOutClassList[index].TimeRemaining.TotalMilliseconds <= 0)
                {
                    ui.transform.GetChild(2).gameObject.SetActive(true);
                }
            }
        }
    }
	
	private void LockedTeam(int index)
	{
		CaculateStats (index);
		TeamPreview.sprite = teamDatabase.GetTeamData (teamIDList [index]).TeamPreview;
		TeamPreview.SetNativeSize ();
		// Each channel at 0.313 darkens the preview to about a third of its brightness, and child
		// 0 shows the lock image.
		TeamPreview.color = new Color (0.313f, 0.313f, 0.313f);
		TeamPreview.transform.GetChild (0).gameObject.SetActive (true);
	}
	
	private void StatsAssign(int index)
	{
		CaculateStats (index);

		TeamPreview.sprite = teamDatabase.GetTeamData (teamIDList [index]).TeamPreview;
		// Each channel is 255/255 = 1, restoring full colour, and the lock image is hidden.
		TeamPreview.color = new Color (255.0f/255.0f,255.0f/255.0f,255.0f/255.0f);		
		TeamPreview.SetNativeSize ();
		TeamPreview.transform.GetChild (0).gameObject.SetActive (false);
	}

	/// <summary>
	/// Averages each stat over the three players and truncates it. For example, strengths 70, 71
	/// and 71 sum to 212, which gives 70.67 and then 70.
	/// </summary>
	void CaculateStats(int index)
	{
		float strength = 0;
		strength += teamDatabase.GetTeamData (teamIDList [index]).Tekong.Strength;
		strength += teamDatabase.GetTeamData (teamIDList [index]).Striker.Strength;
		strength += teamDatabase.GetTeamData (teamIDList [index]).Feeder.Strength;

		float agility = 0;
		agility += teamDatabase.GetTeamData (teamIDList [index]).Tekong.Agility;
		agility += teamDatabase.GetTeamData (teamIDList [index]).Striker.Agility;
		agility += teamDatabase.GetTeamData (teamIDList [index]).Feeder.Agility;

		float intelligent = 0;
		intelligent += teamDatabase.GetTeamData (teamIDList [index]).Tekong.Intelligent;
		intelligent += teamDatabase.GetTeamData (teamIDList [index]).Striker.Intelligent;
		intelligent += teamDatabase.GetTeamData (teamIDList [index]).Feeder.Intelligent;
 
		// agility / 3 is still float division because agility is a float.
		pieChart.SetPieChart (teamDatabase.GetTeamData (teamIDList [index]).TeamName, (int)(strength / 3.0f), (int)(agility / 3 ), (int)(intelligent / 3.0f ));
	}
	
	public void OnNext()
	{
		int index = uiScrolling.GetMainIndex;
        // The ID comes from the item database's list at the main index, while TryOutClassList uses
        // the same index.
        string id = itemDataBase.GetItemIDList(itemType)[index];

        // Proceeds only if the team is unlocked or has try-out time left. Otherwise an IAP team
        // triggers the purchase button and any other team starts a try-out.
        if (itemDataBase.GetItem(itemType, id).Unlock || TryOutClassList[index].TimeRemaining.TotalMilliseconds > 0)
        {
            if (Time.time > AntiSpamTimer)
            {
                mainMenu.tryOutMenu.TurnOff();

                // anti spam
                AntiSpamTimer = Time.time + 1.0f;
                GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
                GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);

                // Player 1's choice switches to PLAYER_2 and reloads the team page, with
                // ResetIndex 0 so the list restarts at the first team. Player 2's choice moves on
                // to the stadium page.
                if (playerSlot == PlayerSlot.PLAYER_1)
                { 
                    Team1Index = uiScrolling.GetMainIndex;
                    playerSlot = PlayerSlot.PLAYER_2;
                    mainMenu.Load(MenuPage.TEAM);
                    ResetIndex = 0;
                    needReset = true;
                }
                else if (playerSlot == PlayerSlot.PLAYER_2)
                {
                    Team2Index = uiScrolling.GetMainIndex;
                    mainMenu.Load(MenuPage.STADIUM);
                }
            }
        }
        else if(itemDataBase.GetItem(itemType, id).IAP)
        {
            specialPurchaseMenu.ButtonPress();
        }
        else
        {
            mainMenu.tryOutMenu.OnTryOut();
        }	
	}
	
	public void OnBack()
	{
		// anti spam
		if (Time.time > AntiSpamTimer)
		{
			// anti spam
			AntiSpamTimer = Time.time + 1.0f;
			GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
			GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
			
			// Back from player 1 returns to the main menu and restarts the list at 0. Back from
			// player 2 returns to player 1 with ResetIndex set to Team1Index, so the list reopens
			// on player 1's earlier pick.
			if (playerSlot == PlayerSlot.PLAYER_1)
			{
				Team1Index = 0;
				
				ResetIndex = 0;
				needReset = true;
                mainMenu.isBackButton = true;
				mainMenu.Load(MenuPage.MAIN);
			}
	        else if (playerSlot == PlayerSlot.PLAYER_2)
			{
				Team2Index = 0;
				
				playerSlot = PlayerSlot.PLAYER_1;
                mainMenu.isBackButton = true;
				mainMenu.Load(MenuPage.TEAM);
				
				needReset = true;
				ResetIndex = Team1Index;
            }
            else{
                mainMenu.tryOutMenu.TurnOff();
            }
            
		}
	}
	
	/// <summary>
	/// Only toggles the titles; playerSlot itself is not changed here.
	/// </summary>
	public void Switch(PlayerSlot _playerSlot)
	{
		if (_playerSlot == PlayerSlot.PLAYER_1)
		{
			Title1.SetActive(true);
			Title2.SetActive(false);
		}
		else if (_playerSlot == PlayerSlot.PLAYER_2)
		{
			Title1.SetActive(false);
			Title2.SetActive(true);
		}
	}
	
	public void Reset()
	{
		uiScrolling.Reset (ResetIndex);
	}
	
	public void ScrollingSoundEffect()
	{
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}
    #region IAP Listener
    /// <summary>
    /// Finds the purchased team's index, then every scroll component currently showing it. It marks
    /// the team unlocked, hides the IAP lock, restores full stats and plays the unlock effect when
    /// withEffect is set. The break stops after the first matching ID.
    /// </summary>
    private void IAPPurchaseResult(ItemType itemType, string itemID,bool withEffect)
    {
        
        for (int i = 0; i < teamIDList.Count; i++) {
            if (teamIDList[i] ==  itemID)
            {
                for(int j = 0; j < uiScrolling.getUiComponentDataList.Count;j++)
                {
                    if (uiScrolling.getUiComponentDataList[j].Index == i)
                    {
                        TryOutClassList[i].isUnlock = true;
                        uiScrolling.getUiComponentDataList[j].transform.GetChild(3).gameObject.SetActive(false);
                        specialPurchaseMenu.SetActive(false);
                        StatsAssign(uiScrolling.getUiComponentDataList[j].Index);

                        if (withEffect){
                            specialPurchaseMenu.UnlockIAPItemEffect(teamDatabase.GetTeamData(teamIDList[uiScrolling.getUiComponentDataList[j].Index]).TeamPreview, "New Team!", null);
                        }
                    }
                }

                break; // out of loop
            }
        }
    }

    #endregion

    #region SpecialFlow
    /// <summary>
    /// Restarts the team's try-out at ItemData.MaxTryOutTime and clears the expired overlay.
    /// Re-running OnSelectedCurrent, which now sees positive time, then shows the remaining bar.
    /// </summary>
    private void TryUnlockItem(UiScrollEvent ui, int index, TryOutClass tryOutClass)
    {
        TryOutClassList[index].TimeRemaining = ItemData.MaxTryOutTime;

        for(int i = 0; i < uiScrolling.getUiComponentDataList.Count;i++)
        {
            if(uiScrolling.getUiComponentDataList[i].Index == ui.Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(2).gameObject.SetActive(false);
                StatsAssign(ui.Index);
            }
        }
        OnSelectedCurrent(ui, index);
    }

    /// <summary>
    /// Shows the expired overlay and greys the preview but leaves TimeRemaining unchanged, so the
    /// following OnSelectedCurrent chooses its view from the stored time.
    /// </summary>
    private void TryLockItem(UiScrollEvent ui,int index)
    {
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (uiScrolling.getUiComponentDataList[i].Index == ui.Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(2).gameObject.SetActive(true);
                LockedTeam(ui.Index);
                lockImage.sprite = normalLockSprite;
                lockImage.SetNativeSize();
            }
        }
        OnSelectedCurrent(ui, index);
    }

    /// <summary>
    /// Only shows the expired overlay on components currently displaying this index; the try-out
    /// record itself is updated by Load.
    /// </summary>
    public void TimeUp(int index)
    {
        for (int i = 0; i < uiScrolling.getUiComponentDataList.Count; i++)
        {
            if (index == uiScrolling.getUiComponentDataList[i].Index)
            {
                uiScrolling.getUiComponentDataList[i].transform.GetChild(2).gameObject.SetActive(true);
            }
        }

        
    }

    #endregion
}

/// <summary>
/// Try-out state for one team, kept in TryOutClassList at that team's index.
/// </summary>
public class TryOutClass
{
    public DateTime PrediectTimeEnd { get; set; }

    public TimeSpan TimeRemaining { get; set; }

    /// <summary>
    /// Copied from the item's Unlock flag on the first Load and set true by a purchase; starting a
    /// try-out never changes it.
    /// </summary>
    public bool isUnlock { get; set; }
}
