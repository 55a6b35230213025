/*
 * Runs a scrolling picker of ball-effect packages in story mode. Each entry shows a showcase
 * preview, a name, a lock state and a try-out timer, and the chosen package is equipped through
 * the team customization manager. Initialization must run first: it finds the index of the
 * equipped effect, calls Load to build or refresh one try-out record per package, then hooks the
 * scroller's events and builds the scroller grid. The scroller callbacks read TryOutClassList and
 * EquipIndex, both indexed by position in the package ID list. Update counts down trial time on
 * locked entries, and TimeUp re-locks an entry when its trial ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class EffectSelectionStoryMode : MonoBehaviour {

	//Base UI
	public UiScrolling2 uiScrolling;
	public GameObject SlotTemplate;
	public GameObject UiTemplate;
	public int StartingSlotIndex = 3;
	public int StartingDataIndex;
	public GameObject EffectSelectionScrolling;
	public GameObject NextButton;
	public bool needReset;

	public ShowCaseEffectManager showCaseEffect;
	public GameObject Preview;
	public Sprite Default;
	public GameObject Lock;

	public Text EffectName;

	public Canvas canvas;
	public TryOut tryOut;
	private EffectDatabase EffectPackageDatabase;
	private ItemDatabase itemDataBase;
	List<string> EffectPackageIDList = new List<string>();

	/// <summary>
	/// Only read in OnSelectedCurrent, where it gates loading the showcase preview; nothing in this
	/// class changes it.
	/// </summary>
	bool isInstand = true;
	/// <summary>
	/// Time.time before which OnNext and OnBack ignore presses; a press at 10s sets it to 11.5 in
	/// OnNext or 11 in OnBack.
	/// </summary>
	float AntiSpamTimer = 0f;

	public StoryMenu storyMenu;
	public GameObject EquipDisplay;
	private TeamCustomizeManager teamCustomizeManager;
	public GameObject effectshowcase;
	// for TryOutManager
	ItemType itemType = ItemType.EffectItem;
	Hashtable TryOutTable = new Hashtable ();
	/// <summary>
	/// Position of the equipped package in EffectPackageIDList; -1 means not resolved yet, which
	/// Equip turns into 0.
	/// </summary>
	int EquipIndex = -1;
	/// <summary>
	/// One record per package, in the same order as EffectPackageIDList, filled on the first Load
	/// and refreshed on later ones.
	/// </summary>
	public List<TryOutClass>TryOutClassList = new List<TryOutClass>();
		
	public ItemDatabase SetIteamDataBase{
		set {itemDataBase = value;}
	}

	public EffectDatabase SetEffectPackageDatabase{
		set {EffectPackageDatabase = value;}
	}

	public void Initialization(EffectDatabase _effectDatabase,ItemDatabase _itemDataBase,TeamCustomizeManager _teamCustomizeManager){
		teamCustomizeManager = _teamCustomizeManager;
		EffectPackageDatabase = _effectDatabase;
		itemDataBase = _itemDataBase;
		EffectPackageIDList = EffectPackageDatabase.GetPackageIDList;

		// The last matching ID wins; if the equipped effect's ID is not in the list, EquipIndex
		// stays -1 until Equip sets it to 0.
		for(int i = 0; i < _effectDatabase.GetPackageIDList.Count; i++){
			if(_effectDatabase.GetPackageIDList[i] == teamCustomizeManager.BallEffect.ID){
				EquipIndex = i;
			}
		}

		// Load runs before the grid is built, since OnCreated and OnSelectedCurrent index
		// TryOutClassList.
		tryOut.Initialization (itemDataBase);
		Load ();

		uiScrolling.OnDoubleClick += OnDoubleClick;
		uiScrolling.onScrolling += ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious += OnSelectedPervious;
		uiScrolling.OnUiCreated += OnCreated;
		uiScrolling.DisableAutoScrollingSound = true;

		// The grid gets one data entry per package ID.
		GameObject StadiumGrid = uiScrolling.Load (EffectPackageIDList.Count, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, "Ui Scrolling: StadiumSelection");
		StadiumGrid.transform.SetParent (EffectSelectionScrolling.gameObject.transform);
		StadiumGrid.transform.localScale = Vector3.one;
	}
	// SET DATA ------------------------------------------------------------------------------------

	public void Load(){
		uiScrolling.Interactable = true;
		// Refresh path: a trial the list still saw as running, but which the database now reports
		// as over, goes through TimeUp before the new remaining time is stored, and then the main
		// slot's panel is redrawn.
		if(TryOutClassList.Count > 0){
			List<TimeSpan> ListTimeSpan = itemDataBase.GetItemsTryOutRemaining(itemType);

			for(int i = 0 ; i < TryOutClassList.Count; i++){					
				if(TryOutClassList[i].TimeRemaining.TotalMilliseconds > 0){
					if(ListTimeSpan[i].TotalMilliseconds <= 0){
						TimeUp(i);
					}					 
				}
				TryOutClassList[i].TimeRemaining = ListTimeSpan[i];				
			}			
			OnSelectedCurrent(uiScrolling.getUiComponentDataList[uiScrolling.GetMainSlot],uiScrolling.GetMainIndex);
		}
		else{
			// First call: builds the records from the database's remaining try-out times and
			// unlock flags.
			List<TimeSpan> ListTimeSpan = itemDataBase.GetItemsTryOutRemaining(itemType);
			for(int i = 0 ; i < ListTimeSpan.Count; i++){
				TryOutClass tryout = new TryOutClass();
				tryout.TimeRemaining = ListTimeSpan[i];				
				tryout.isUnlock = itemDataBase.GetItem(itemType,EffectPackageIDList[i]).Unlock;
				TryOutClassList.Add(tryout);
			}
			// With EquipIndex at -1 this only sets it to 0; with a resolved index, index equals
			// EquipIndex, so Equip changes nothing.
			Equip(EquipIndex);
		}	
	}

	void CheckEquipItemExpire(){
		if(EquipIndex > 0){
			if(TryOutClassList[EquipIndex].TimeRemaining <= TimeSpan.Zero){
				EquipIndex = 0;
				return;
			}
		}
	}

	/// <summary>
	/// Child 4 of a slot is its equipped marker: the marker moves from the old equipped slot to the
	/// new one among the slots that exist, then the new index is stored and sent to the team
	/// manager. While EquipIndex is -1 the call only sets it to 0 and ignores index.
	/// </summary>
	void Equip(int index){
		if(EquipIndex == -1){
			EquipIndex = 0;
		}
		else{
			if(index != EquipIndex){
				for(int i = 0;i<uiScrolling.getUiComponentDataList.Count;i++){
					if(uiScrolling.getUiComponentDataList[i].Index == EquipIndex){
						uiScrolling.getUiComponentDataList[i].gameObject.transform.GetChild(4).gameObject.SetActive(false);
					}
					else if (uiScrolling.getUiComponentDataList[i].Index == index){						
						uiScrolling.getUiComponentDataList[i].gameObject.transform.GetChild(4).gameObject.SetActive(true);
					}
				}
				EquipIndex = index;
				teamCustomizeManager.EquipBallEffect(EffectPackageIDList[EquipIndex]);
				EquipDisplay.SetActive(true);
			}
		}
	}


	/// <summary>
	/// Moves a tapped slot to the main position only when no swap is running, input is enabled and
	/// the slot is not already main.
	/// </summary>
	void OnDoubleClick(UiScrollEvent ui,int index){
		if(uiScrolling.IsSwaping == false && uiScrolling.Interactable == true && uiScrolling.GetMainIndex != index)
			uiScrolling.MoveUiSlotToMain(uiScrolling.GetUiSlot(ui), false);
	}

	/// <summary>
	/// Child 2 is the selection highlight; it is hidden on the slot leaving the main position,
	/// along with the equipped badge.
	/// </summary>
	void OnSelectedPervious(UiScrollEvent ui,int index){
		ui.transform.GetChild (2).gameObject.SetActive (false);
		EquipDisplay.SetActive (false);
	}

	/// <summary>
	/// Refreshes the shared panel for the entry that became main: showcase, name, try-out controls,
	/// lock icon and equipped badge.
	/// </summary>
	void OnSelectedCurrent(UiScrollEvent ui,int index){
		if(isInstand)
		showCaseEffect.LoadEffectPackages(EffectPackageDatabase.GetPackage(EffectPackageIDList[index]));
		#region uiScrolling
		ui.transform.GetChild (2).gameObject.SetActive (true);
		EffectName.text = EffectPackageDatabase.GetPackage(EffectPackageDatabase.GetPackageIDList[index]).PackageName;
		#endregion

		#region TryOutManager
		// A locked entry with no trial time left shows the try button and the lock, and one still
		// in trial shows its remaining-time bar.
		if(TryOutClassList[index].isUnlock == false){
			tryOut.AssignTryOutData(uiScrolling,itemType,EffectPackageIDList[index],	
				(UiScrollEvent uiScrollEvent, int _index,TryOutClass tryOutClass)=>{TryUnlockItem(uiScrollEvent,_index,tryOutClass);},
				(UiScrollEvent uiScrollEvent, int _index)=>{TryLockItem(uiScrollEvent,_index);});

			
			if(TryOutClassList[index].TimeRemaining.TotalMilliseconds <= 0){
				tryOut.ShowTryButton();
				Lock.SetActive(true);
			}
			else{
				tryOut.ShowRemainingBar(TryOutClassList[index].TimeRemaining);
				Lock.SetActive(false);
			}
		}
		else{
			tryOut.TurnOff();
			Lock.SetActive(false);
		}
		// The badge is only turned on here; OnSelectedPervious turns it off when the entry leaves
		// the main position.
		if(EquipIndex == index){
			EquipDisplay.SetActive(true);
		}
		#endregion
	}
		

	/// <summary>
	/// Sets a new slot's preview sprite; child 1 is the lock overlay, shown for locked entries
	/// without trial time. The early return means such a slot never shows the equipped marker.
	/// </summary>
	void OnCreated(UiScrollEvent ui,int index){
		Image preview = ui.transform.GetChild (0).GetComponentInChildren<Image> ();
		preview.sprite = EffectPackageDatabase.GetPackage(EffectPackageDatabase.GetPackageIDList[index]).PreviewSprite;
		#region TryOutManager
		if(TryOutClassList[index].isUnlock == false){				
			if(TryOutClassList[index].TimeRemaining.TotalMilliseconds <= 0){
				ui.gameObject.transform.GetChild(1).gameObject.SetActive(true);
				return;
			}
		}
		#endregion
		if(EquipIndex == index){
			ui.transform.GetChild(4).gameObject.SetActive(true);
		}
	}

	#region stadium select button

	/// <summary>
	/// Unlocked entries and entries in a running trial are equipped, and the menu closes 0.5s later
	/// with the scroller left non-interactable. Any other entry starts the try-out flow.
	/// </summary>
	public void OnNext(){
		int mainIndex = uiScrolling.GetMainIndex; 
		string ID = itemDataBase.GetItemIDList (itemType) [mainIndex]; 
		if( itemDataBase.GetItem (itemType, ID).Unlock == true || TryOutClassList[mainIndex].TimeRemaining.TotalMilliseconds > 0) {
			if (Time.time > AntiSpamTimer) {
				uiScrolling.Interactable = false;
				AntiSpamTimer = Time.time + 1.5f;
				GameAudio.Instance.Play (UISoundEffect.STADIUM_SCELECT, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
				Equip (uiScrolling.GetMainIndex);
				LeanTween.delayedCall (0.5f, () => {
					storyMenu.CloseEffectAndToStory (true);	
				});
			}			
		}else{
			tryOut.OnTryOut();
		}
	}

	/// <summary>
	/// Leaves without equipping and sets needReset.
	/// </summary>
	public void OnBack(){
		if (Time.time > AntiSpamTimer) {
			uiScrolling.Interactable = false;
			AntiSpamTimer = Time.time + 1f;
			GameAudio.Instance.Play (UISoundEffect.BACK_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
			needReset = true;
			storyMenu.CloseEffectAndToStory (false);	
		}
	}

	public void ScrollingSoundEffect(){
		GameAudio.Instance.Play (UISoundEffect.SOFT_BUTTON, 0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}

	public void  Reset(){
		uiScrolling.Reset ();
	}
	#endregion
	/// <summary>
	/// Gives the entry the full try-out time, hides the lock overlay on its slot, then redraws the
	/// panel so the remaining-time bar replaces the try button.
	/// </summary>
	void TryUnlockItem(UiScrollEvent ui, int index,TryOutClass tryOutClass){	
		TryOutClassList[index].TimeRemaining = ItemData.MaxTryOutTime;
		for(int i = 0; i< uiScrolling.getUiComponentDataList.Count; i++){
			if(uiScrolling.getUiComponentDataList[i].Index == ui.Index){
				uiScrolling.getUiComponentDataList [i].transform.GetChild (1).gameObject.SetActive (false);
			}
		}	
		OnSelectedCurrent (ui, index);
	}


	/// <summary>
	/// Shows the lock overlay on the entry's slot again, then redraws the panel.
	/// </summary>
	void TryLockItem(UiScrollEvent ui, int index){
		Debug.Log ("TryLockItem");
		for(int i = 0; i< uiScrolling.getUiComponentDataList.Count; i++){
			if(uiScrolling.getUiComponentDataList[i].Index == ui.Index){
				uiScrolling.getUiComponentDataList [i].transform.GetChild (1).gameObject.SetActive (true);
			}
		}			
		OnSelectedCurrent( ui, index);	
	}

	/// <summary>
	/// Re-locks the slot for an expired entry; if that entry was equipped and its slot exists,
	/// entry 0 is equipped in its place.
	/// </summary>
	public void TimeUp(int index){
		for(int i = 0; i< uiScrolling.getUiComponentDataList.Count; i++){
			if(index == uiScrolling.getUiComponentDataList[i].Index){
				uiScrolling.getUiComponentDataList [i].transform.GetChild (1).gameObject.SetActive (true);
				if (index == EquipIndex) {
					Equip (0);
				}
			}
		}	
	}	


	/// <summary>
	/// Uses unscaledDeltaTime, so trials keep counting down when the time scale is changed. With
	/// 0.5s left and a 0.6s frame the time becomes -0.1s and TimeUp fires once; the
	/// greater-than-zero check then skips that entry on later frames.
	/// </summary>
	void Update()
	{
		if(this.gameObject.activeSelf){
			for(int i = 0 ; i < TryOutClassList.Count ; i++){
				if(TryOutClassList[i].isUnlock == false){
					if(TryOutClassList[i].TimeRemaining > TimeSpan.Zero){
						TryOutClassList[i].TimeRemaining -= TimeSpan.FromSeconds(Time.unscaledDeltaTime); 
						if( TryOutClassList[i].TimeRemaining  <=  TimeSpan.Zero){						
							TimeUp (i);
						}
					}
				}
			}	
		}
	}
		
}
