/*
 * Builds a scrolling gallery of team items that are neither unlocked by default nor sold through
 * IAP, and shows each one's preview with its uncovered puzzle pieces. Initialization needs the
 * item database from SetIteamDataBase first. It subscribes the scroll callbacks, collects the
 * qualifying IDs into DataIDList and loads that many entries under EmptyScrolling. Every
 * callback's index points into DataIDList. Making a slot main shows its name and shows or hides
 * NextButton's parent by unlock state. Tapping a still-locked main slot raises OnGallery.
 */
using UnityEngine;
using Galretix.Framework.Util;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class TeamGallery : MonoBehaviour {

	#region Public Fields
	public UiScrolling2 uiScrolling;

	public GameObject SlotTemplate;
	public GameObject UiTemplate;

	public int StartingDataIndex = 0;
	public int StartingSlotIndex = 3;

	public GameObject EmptyScrolling;
	
	public Sprite LockStadium;
	public Button NextButton;
	[HideInInspector]
	public bool needReset = false;
	
	#endregion

	private float AntiSpamTimer = 0;

	public Sprite Default;

	#region Private Fields
	/// <summary>
	/// Team item IDs in gallery order; the index passed to every scroll callback and returned by
	/// GetMainIndex is a position in this list.
	/// </summary>
	private List<string> DataIDList = new List<string> ();
	#endregion

	public Action OnGallery;

	private ItemDatabase itemDataBase;
	public ItemDatabase SetIteamDataBase{
		set{
			itemDataBase = value;
		}
	}

	/// <summary>
	/// The list is never cleared, so a second call appends the qualifying IDs again and subscribes
	/// every handler twice.
	/// </summary>
	public void Initialization()
	{
		uiScrolling.OnSingleClick += OnSingleClick;
		uiScrolling.OnDoubleClick += OnDoubleClick;
		uiScrolling.onScrolling += ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious += OnSelectedPervious;
		uiScrolling.OnUiCreated += OnCreated;
		uiScrolling.DisableAutoScrollingSound = true;

		List<string> items = itemDataBase.GetItemIDList (ItemType.TeamItem);
		for (int i = 0; i < items.Count; i++) {
			ItemData item = itemDataBase.GetItem(ItemType.TeamItem,items[i]);

			// Keeps only items that are neither default-unlocked nor IAP; for example five team
			// items with one default and one IAP leave three gallery entries.
			if(!item.UnlockDefault && !item.IAP)
				DataIDList.Add(items[i]);
		} 

		GameObject load = uiScrolling.Load (DataIDList.Count, SlotTemplate, UiTemplate,StartingSlotIndex,StartingDataIndex,"Ui Scrolling: TeamSelection");
		// After reparenting, local position and scale are reset so the scroll view sits at
		// EmptyScrolling's origin at unit size.
		load.transform.SetParent (EmptyScrolling.gameObject.transform);
		load.transform.localPosition = Vector3.zero;
		load.transform.localScale = Vector3.one;
	}

	void OnSingleClick(UiScrollEvent ui,int index)
	{

		// OnGallery fires only for a tap on the current main slot, outside a swap, while that item
		// is still locked.
		if (uiScrolling.Interactable && uiScrolling.GetMainIndex == index && !uiScrolling.IsSwaping && !itemDataBase.GetItem (ItemType.TeamItem, DataIDList[uiScrolling.GetMainIndex]).Unlock) {
			OnGallery();
		}
	}

	void OnDoubleClick(UiScrollEvent ui,int index)
	{

		if (uiScrolling.Interactable && uiScrolling.GetMainIndex != index && !uiScrolling.IsSwaping)
			uiScrolling.MoveUiSlotToMain (uiScrolling.GetUiSlot (ui), false);
	}
	
	void OnSelectedCurrent(UiScrollEvent ui,int index)
	{
 
		// Child 1 of a slot is the name panel, and its first child holds the Text;
		// OnSelectedPervious hides the panel again.
		ui.transform.GetChild (1).gameObject.SetActive (true);
		ui.transform.GetChild (1).transform.GetChild(0).GetComponent<Text> ().text = itemDataBase.GetItem(ItemType.TeamItem,DataIDList[index]).ItemName;

		CheckCurrentMain ();
	}

	public void Interactable(bool isInteractable)
	{
		NextButton.interactable = isInteractable;
	}

	public void CheckCurrentMain()
	{
		// A locked item shows NextButton's parent and an unlocked one hides it; in both cases the
		// button is made interactable again.
		if (itemDataBase.GetItem(ItemType.TeamItem,DataIDList[uiScrolling.GetMainIndex]).Unlock)
		{ 
			NextButton.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			NextButton.transform.parent.gameObject.SetActive(true);
		}

		Interactable (true);
	}
	
	void OnSelectedPervious(UiScrollEvent ui,int index)
	{
		ui.transform.GetChild (1).gameObject.SetActive (false);
	}

	void OnCreated(UiScrollEvent ui,int index)
	{	
		ItemData item = itemDataBase.GetItem (ItemType.TeamItem, DataIDList[index]);

		// This child path must match UiTemplate's hierarchy, or GetChild throws.
		Image image =ui.transform.GetChild (0).GetChild (0).GetChild (1).GetChild (1).GetComponent<Image> ();
		image.sprite = item.ItemPreview;
		image.SetNativeSize ();
		image.transform.localScale = new Vector3(0.625f,0.625f,0.625f);

		// Unlocked items hide overlay children 1–3 entirely. Otherwise each of the nine piece
		// covers is hidden where PiecesProgress[i] is true, so four true entries uncover four
		// pieces.
		if (item.Unlock || item.UnlockDefault) {
			ui.transform.GetChild (0).GetChild (1).gameObject.SetActive(false);
			ui.transform.GetChild (0).GetChild (2).gameObject.SetActive(false);
			ui.transform.GetChild (0).GetChild (3).gameObject.SetActive(false);
		} else {
			for(int i=0;i<9;i++)
			{
				if (item.PiecesProgress [i]) {
					image = ui.transform.GetChild (0).GetChild (1).GetChild (i).GetChild (0).GetComponent<Image> ();
					image.gameObject.SetActive(false);
				} 
			}
		}

	}

	public void ScrollingSoundEffect()
	{
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.0f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
	}

	public void Reset()
	{
		// Rebuilds at the current main index, so the gallery stays on the item that was showing.
		uiScrolling.Reset (uiScrolling.GetMainIndex);
	}
	
	public ItemData GetMainSlotItemData()
	{
		return itemDataBase.GetItem (ItemType.TeamItem, DataIDList[uiScrolling.GetMainIndex]);
	}
}
