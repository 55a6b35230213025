using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galretix;
using Galretix.Framework.Util;

/// <summary>
/// Gallery of stadiums that are not unlocked by default; scroll indices refer to DataIDList, not to
/// the full item database list.
/// </summary>
public class StadiumGallery : MonoBehaviour
{
    public UiScrolling2 uiScrolling;               // Public field for the game UI scrolling component
    public GameObject SlotTemplate;                // Public field for the slot template GameObject
    public GameObject UiTemplate;                  // Public field for the UI template GameObject
    public int StartingDataIndex;                  // Public field for the starting data index
    public GameObject EmptyScrolling;              // Public field for the empty scrolling GameObject
    public Sprite LockStadium;                     // Public field for the locked stadium sprite
    public Button NextButton;                      // Public field for the next button

    public bool needReset;                         // Public field for a reset flag

    private float AntiSpamTimer;                   // Private field for anti-spam timer
    public Sprite Default;                         // Public field for a default sprite
    public int StartingSlotIndex = 3;              // Public field for the starting slot index

    private List<string> DataIDList = new List<string>();     // List to store data IDs
    private ItemDatabase itemDataBase;                       // Private reference to the item database

    public System.Action OnGallery;                 // Public action for gallery events

    public ItemDatabase SetIteamDataBase  // Property to set the item database
    {
        set
        {
            itemDataBase = value;
        }
    }

    /// <summary>
    /// SetIteamDataBase must be assigned before this runs. Calling it twice doubles both the event
    /// handlers and the DataIDList entries.
    /// </summary>
    public void Initialization()
    {
        uiScrolling.OnSingleClick += OnSingleClick;     // Subscribe to single click event
        uiScrolling.OnDoubleClick += OnDoubleClick;     // Subscribe to double click event
        uiScrolling.onScrolling += ScrollingSoundEffect; // Subscribe to scrolling event
        uiScrolling.OnSelectedCurrent += OnSelectedCurrent; // Subscribe to current selection event
        uiScrolling.OnSelectedPrevious += OnSelectedPervious; // Subscribe to previous selection event
        uiScrolling.OnUiCreated += OnCreated;           // Subscribe to UI creation event
        uiScrolling.DisableAutoScrollingSound = true;   // Disable automatic scrolling sound

        List<string> dataIDList = itemDataBase.GetItemIDList(ItemType.StadiumItem); // Get list of item IDs for stadiums

        for (int i = 0; i < dataIDList.Count; i++)                      // Iterate through the item IDs
        {
            // Default-unlocked stadiums are left out of this list, so an index here differs from
            // the database's stadium index.
            if (!itemDataBase.GetItem(ItemType.StadiumItem, dataIDList[i]).UnlockDefault) // Check if the item is not unlocked by default
            {
                DataIDList.Add(dataIDList[i]);         // Add the item ID to the list
            }
        }
        GameObject _uiScroll = uiScrolling.Load(DataIDList.Count, SlotTemplate, UiTemplate, StartingSlotIndex, StartingDataIndex, "Ui Scrolling: StadiumSelection"); // Load the UI scrolling with items
        _uiScroll.transform.SetParent(EmptyScrolling.gameObject.transform); // Set the UI scroll as a child of the empty scrolling
        _uiScroll.transform.localPosition = Vector3.zero; // Set local position to zero
        _uiScroll.transform.localScale = Vector3.one;     // Set local scale to one
    }

    private void OnSingleClick(UiScrollEvent ui, int index)
    {
        // A single click acts only on the centered slot when no swap is running; clicking a side
        // slot does nothing here.
        if (uiScrolling.Interactable && (uiScrolling.GetMainIndex == index) && !uiScrolling.IsSwaping)
        {
            if (!(itemDataBase.GetItem(ItemType.StadiumItem, DataIDList[uiScrolling.GetMainIndex]).Unlock))
            {
                // OnGallery is invoked without a null check, so it must be assigned before a
                // locked main slot can be clicked.
                OnGallery();   // Trigger gallery visit
            }
        }
    }

    private void OnDoubleClick(UiScrollEvent ui, int index)
    {
        // A double click on a side slot brings it to the center; a double click on the main slot
        // is ignored.
        if (uiScrolling.Interactable && (uiScrolling.GetMainIndex != index))
        {
            if (!uiScrolling.IsSwaping)
            {
                uiScrolling.MoveUiSlotToMain(uiScrolling.GetUiSlot(ui), false); // Move the UI slot to the main position
            }
        }
    }

    private void OnSelectedCurrent(UiScrollEvent ui, int index)
    {
        ui.transform.GetChild(1).gameObject.SetActive(true); // Show the UI element for selected item

        ui.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = itemDataBase.GetItem(ItemType.StadiumItem, DataIDList[index]).ItemName; // Set the selected item name

        CheckCurrentMain(); // Check the status of the current main item
    }

    public void Interactable(bool isInteractable)
    {
        NextButton.interactable = isInteractable; // Set the interactable state of the next button
    }

    public void CheckCurrentMain()
    {
        if(itemDataBase.GetItem(ItemType.StadiumItem, DataIDList[uiScrolling.GetMainIndex]).Unlock)
        {
            // The next button's parent holds the gallery button, so the whole group is hidden for
            // unlocked stadiums.
            NextButton.transform.parent.gameObject.SetActive(false); // Hide the gallery button if the item is unlocked
        }
        else
        {
            NextButton.transform.parent.gameObject.SetActive(true);  // Show the gallery button
        }

        Interactable(true); // Ensure the next button is interactable
    }

    private void OnSelectedPervious(UiScrollEvent ui, int index)
    {
        ui.transform.GetChild(1).gameObject.SetActive(false); // Hide the UI element of the previous selection
    }

    private void OnCreated(UiScrollEvent ui, int index)
    {
        ItemData _item = itemDataBase.GetItem(ItemType.StadiumItem, DataIDList[index]); // Get the corresponding item data
        // The hierarchy path is fixed by the UI template, and any change to the template's child
        // order breaks this lookup.
        Image _iamge = ui.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(1).GetComponent<Image>();
        _iamge.sprite = _item.ItemPreview; // Set the preview image
        _iamge.SetNativeSize(); // Set the image size to native size
        // SetNativeSize can enlarge the image, so the scale is forced back to 1.
        _iamge.transform.localScale = Vector3.one; // Ensure the image scale is 1,1,1 if it is larger than that.

        if (_item.Unlock || _item.UnlockDefault)
        {
            ui.transform.GetChild(0).GetChild(1).gameObject.SetActive(false); // Hide UI elements for unlocked items
            ui.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
            ui.transform.GetChild(0).GetChild(3).gameObject.SetActive(false);
        }
        else
        {
            // Exactly nine puzzle pieces are assumed; PiecesProgress must hold at least nine
            // entries.
            for (int i = 0; i < 9; i++) // Iterate through puzzle pieces
            {
                if (_item.PiecesProgress[i]) // Check if a puzzle piece is unlocked
                {
                    _iamge = ui.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>(); // Get the UI component for the puzzle piece
                    // Each collected piece hides its cover, which reveals that part of the
                    // preview.
                    _iamge.gameObject.SetActive(false); // Hide the puzzle piece
                }
            }
        }
    }

    public void ScrollingSoundEffect()
    {
        // Scrolling disables the next button until CheckCurrentMain turns it back on when the new
        // main slot is selected.
        Interactable(false); // Disable interaction
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX); // Play UI sound effect
    }

    public void Reset()
    {
        uiScrolling.Reset(uiScrolling.GetMainIndex); // Reset the UI scrolling
    }

    public ItemData GetMainSlotItemData()
    {
        return itemDataBase.GetItem(ItemType.StadiumItem, DataIDList[uiScrolling.GetMainIndex]); // Get the item data of the main selected slot
    }
}
