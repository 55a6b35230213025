/*
 * Drives a scrolling gallery of effect items that are not unlocked by default, and Initialization
 * must run after SetIteamDataBase. It hooks the uiScrolling events, filters the item IDs, and has
 * uiScrolling build one slot per kept ID under EmptyScrolling. Slot indices reported by the
 * scroller index DataIDList, which maps them back to database items for preview, name and lock
 * state. Tapping the centred slot of a still-locked item raises OnGallery, and NextButton's parent
 * is shown only while the centred item is locked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Galretix.Framework.Util;

public class EffectGallery : MonoBehaviour
{
	public int StartingSlotIndex = 3;
	
	public UiScrolling2 uiScrolling;

	public GameObject SlotTemplate;
	public GameObject UiTemplate;
	
	public int StartingDataIndex;
	
	public GameObject EmptyScrolling;

	public Sprite LockStadium;
	
	public Button NextButton;

	/// <summary>
	/// Holds only IDs whose item lacks UnlockDefault; its positions are the data indices the
	/// scroller reports.
	/// </summary>
	private List<string> DataIDList = new List<string>();
	
	public bool needReset;
	private float AntiSpamTimer;
	
	public Sprite Default;

	private ItemDatabase itemDataBase;
	public ItemDatabase SetIteamDataBase
	{
		set
		{
			itemDataBase = value;
		}
	}

	public System.Action OnGallery;

	public void Initialization()
	{
		uiScrolling.OnSingleClick += OnSingleClick;
		uiScrolling.OnDoubleClick += OnDoubleClick;
		uiScrolling.onScrolling += ScrollingSoundEffect;
		uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
		uiScrolling.OnSelectedPrevious += OnSelectedPervious;
		uiScrolling.OnUiCreated += OnCreated;

		// Sound while scrolling comes from the onScrolling handler subscribed above.
		uiScrolling.DisableAutoScrollingSound = true;
		
		List<string> _DataIDList = itemDataBase.GetItemIDList(ItemType.EffectItem);
		
		for (int i = 0; i < _DataIDList.Count; i++)
		{
			if (!itemDataBase.GetItem(ItemType.EffectItem,_DataIDList[i]).UnlockDefault)
				DataIDList.Add(_DataIDList[i]);
		}
		// The slot count equals the filtered list, so an empty list gives the scroller zero data
		// entries.
		GameObject Scrolling = uiScrolling.Load(DataIDList.Count, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, "Ui Scrolling: StadiumSelection");
		Scrolling.transform.SetParent(EmptyScrolling.gameObject.transform);
		Scrolling.transform.localPosition = Vector3.zero;
		Scrolling.transform.localScale = Vector3.one;
	}
	
	void OnSingleClick(UiScrollEvent ui, int index)
	{
		// Fires only for a tap on the already-centred slot, when no swap is running and its item
		// is still locked; OnGallery must be assigned, or invoking it throws.
		if (uiScrolling.Interactable && uiScrolling.GetMainIndex == index && !uiScrolling.IsSwaping && !itemDataBase.GetItem(ItemType.EffectItem,DataIDList[uiScrolling.GetMainIndex] ).Unlock)
		{
            OnGallery();
		}
	}
	
	void OnDoubleClick(UiScrollEvent ui, int index)
	{
		// Double-clicking a slot that is not centred moves it to the main position.
		if (uiScrolling.Interactable && uiScrolling.GetMainIndex != index && !uiScrolling.IsSwaping)
		{
			uiScrolling.MoveUiSlotToMain(uiScrolling.GetUiSlot(ui), false);
		}
	}
	
	void OnSelectedCurrent(UiScrollEvent ui, int index)
	{
		// Child 1 of a slot is its name label; it shows only on the centred slot and is hidden
		// again in OnSelectedPervious.
		ui.transform.GetChild(1).gameObject.SetActive(true);

        ui.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = itemDataBase.GetItem(ItemType.EffectItem, DataIDList[index]).ItemName;


		CheckCurrentMain();
	}
	
	void OnSelectedPervious(UiScrollEvent ui, int index)
	{
		ui.transform.GetChild(1).gameObject.SetActive(false);
	}
	
	void OnCreated(UiScrollEvent ui, int index)
	{
		ItemData data = itemDataBase.GetItem(ItemType.EffectItem,DataIDList[index]);
        Image _Image;
        // A fixed child path to the preview image inside the slot template; changing the template
        // hierarchy breaks this lookup.
        _Image = ui.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>();
        _Image.sprite = data.ItemPreview;
        _Image.SetNativeSize();
        _Image.transform.localScale = Vector3.one;


        // Unlocked items hide the overlays at children 1 to 3; locked items keep them and hide
        // only the pieces already collected.
        if (data.Unlock || data.UnlockDefault)
        {
            ui.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            ui.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            ui.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            // Expects nine pieces, so PiecesProgress and child 1 of the slot must each hold at
            // least nine entries.
            for (int i = 0; i < 9; i++)
            {
                if (data.PiecesProgress[i])
                {
                    _Image = ui.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>();
                    _Image.gameObject.SetActive(false);
                }
            }
        }
	}
	
	public void Interactable(bool isInteractable)
	{
		NextButton.interactable = isInteractable;
	}

    public void CheckCurrentMain()
    {
        if (itemDataBase.GetItem(ItemType.EffectItem, DataIDList[uiScrolling.GetMainIndex]).Unlock)
        {
            // Hides the Next button's parent for an unlocked centred item and shows it otherwise;
            // the button is then re-enabled in either case.
            NextButton.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            NextButton.transform.parent.gameObject.SetActive(true);
        }
        Interactable(true);
    }

	public void ScrollingSoundEffect()
	{
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0.0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
	}

    public void Reset()
    {
        uiScrolling.Reset(uiScrolling.GetMainIndex);
    }

    public ItemData GetMainSlotItemData()
    {
        return itemDataBase.GetItem(ItemType.EffectItem,DataIDList[uiScrolling.GetMainIndex] );
    }
}
