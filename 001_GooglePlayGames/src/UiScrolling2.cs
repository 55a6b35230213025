using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A carousel of cells around a main slot, the selection. Slot i shows data index main + i - main
/// slot, wrapping around the data, so it scrolls without end. Moving a slot to the main one shifts
/// every cell; cells pushed off one end are made anew at the other end. A swipe across it scrolls.
/// </summary>
public class UiScrolling2 : MonoBehaviour, IDragHandler, IEndDragHandler
{
    private const float SwapTime = 0.25f;
    private const float DoubleClickTime = 0.3f;

    /// <summary>
    /// Points swiped per cell scrolled.
    /// </summary>
    private const float SwipeStep = 200f;

    public Action<UiScrollEvent, int> OnSingleClick;
    public Action<UiScrollEvent, int> OnDoubleClick;
    public Action<UiScrollEvent, int> OnSelectedCurrent;
    public Action<UiScrollEvent, int> OnSelectedPrevious;
    public Action<UiScrollEvent, int> OnUiCreated;

    /// <summary>
    /// Raised at each move; the carousel's own click sound plays too unless
    /// DisableAutoScrollingSound.
    /// </summary>
    public Action onScrolling;

    public bool DisableAutoScrollingSound;

    /// <summary>
    /// Scroll accepts input only while this is set.
    /// </summary>
    public bool Interactable;

    private readonly List<Transform> slots = new List<Transform>();
    private readonly List<UiScrollEvent> cells = new List<UiScrollEvent>();
    private GameObject uiTemplate;
    private int dataCount;
    private int mainSlot;
    private int mainIndex;
    private int startingDataIndex;
    private bool isSwaping;
    private float swapEndTime;
    private UiScrollEvent lastClicked;
    private float lastClickTime;

    /// <summary>
    /// The cells in slot order.
    /// </summary>
    public List<UiScrollEvent> getUiComponentDataList
    {
        get
        {
            return cells;
        }
    }

    public int GetMainSlot
    {
        get
        {
            return mainSlot;
        }
    }

    /// <summary>
    /// The data index of the selection.
    /// </summary>
    public int GetMainIndex
    {
        get
        {
            return mainIndex;
        }
    }

    public UiScrollEvent GetMainSlotUiScrollEvent
    {
        get
        {
            return cells[mainSlot];
        }
    }

    /// <summary>
    /// True while a move runs; the new selection is announced when it ends.
    /// </summary>
    public bool IsSwaping
    {
        get
        {
            return isSwaping;
        }
    }

    /// <summary>
    /// Builds startingSlot * 2 + 1 slots from slotTemplate, each holding a copy of uiTemplate, with
    /// data index startingData in slot startingSlot, and announces each cell and the selection.
    /// Returns the new container, for the caller to place.
    /// </summary>
    public GameObject Load(int count, GameObject slotTemplate, GameObject uiTemplate, int startingSlot, int startingData, string name)
    {
        GameObject container = new GameObject(name);
        this.uiTemplate = uiTemplate;
        dataCount = count;
        mainSlot = startingSlot;
        startingDataIndex = startingData;

        for (int i = 0; i < startingSlot * 2 + 1; i++)
        {
            GameObject slot = Instantiate(slotTemplate);
            slot.SetActive(true);
            slot.transform.SetParent(container.transform, false);
            slots.Add(slot.transform);
            cells.Add(null);
        }

        Reset();
        return container;
    }

    /// <summary>
    /// Remakes the cells around the starting data index.
    /// </summary>
    public void Reset()
    {
        Reset(startingDataIndex);
    }

    /// <summary>
    /// Remakes the cells around the given data index and announces it as the selection.
    /// </summary>
    public void Reset(int index)
    {
        mainIndex = Wrap(index);
        for (int i = 0; i < cells.Count; i++)
        {
            if (cells[i] != null)
            {
                Destroy(cells[i].gameObject);
            }
            cells[i] = null;
            Place(i);
        }
        Select();
    }

    /// <summary>
    /// The slot a cell sits in.
    /// </summary>
    public int GetUiSlot(UiScrollEvent cell)
    {
        return cells.IndexOf(cell);
    }

    /// <summary>
    /// Shifts the cells so the given slot's cell becomes the selection. Instant announces it at
    /// once; otherwise at the end of the move.
    /// </summary>
    public void MoveUiSlotToMain(int slot, bool instant)
    {
        int steps = slot - mainSlot;
        if (steps == 0)
        {
            return;
        }

        if (OnSelectedPrevious != null)
        {
            OnSelectedPrevious(cells[mainSlot], mainIndex);
        }

        mainIndex = Wrap(mainIndex + steps);
        List<UiScrollEvent> old = new List<UiScrollEvent>(cells);
        for (int i = 0; i < old.Count; i++)
        {
            if (i - steps < 0 || i - steps >= old.Count)
            {
                Destroy(old[i].gameObject);
            }
        }
        for (int i = 0; i < cells.Count; i++)
        {
            bool kept = i + steps >= 0 && i + steps < old.Count;
            cells[i] = kept ? old[i + steps] : null;
            if (kept)
            {
                cells[i].transform.SetParent(slots[i], false);
            }
            else
            {
                Place(i);
            }
        }

        if (onScrolling != null)
        {
            onScrolling();
        }
        if (!DisableAutoScrollingSound)
        {
            GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON);
        }

        isSwaping = true;
        swapEndTime = instant ? 0f : Time.time + SwapTime;
        if (instant)
        {
            Select();
        }
    }

    /// <summary>
    /// Swipe or arrow input: moves the selection by steps (positive is to the right).
    /// </summary>
    public void Scroll(int steps)
    {
        if (Interactable && !isSwaping)
        {
            MoveUiSlotToMain(mainSlot + steps, false);
        }
    }

    /// <summary>
    /// The cells stay in their slots while the pointer moves; the swipe scrolls when it ends.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
    }

    /// <summary>
    /// A swipe to the left brings the cells on the right to the selection, one per SwipeStep points.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        Scroll(Mathf.RoundToInt((eventData.pressPosition.x - eventData.position.x) / SwipeStep));
    }

    /// <summary>
    /// A cell's click: a second click on the same cell soon after is a double click.
    /// </summary>
    internal void Click(UiScrollEvent cell)
    {
        float now = Time.realtimeSinceStartup;
        bool isDouble = cell == lastClicked && now - lastClickTime <= DoubleClickTime;
        lastClicked = isDouble ? null : cell;
        lastClickTime = now;

        Action<UiScrollEvent, int> handler = isDouble ? OnDoubleClick : OnSingleClick;
        if (handler != null)
        {
            handler(cell, cell.Index);
        }
    }

    private void Update()
    {
        if (isSwaping && Time.time >= swapEndTime)
        {
            Select();
        }
    }

    /// <summary>
    /// Makes the cell of a slot from the template, with the slot's data index; the template's button,
    /// if it has one, clicks the cell.
    /// </summary>
    private void Place(int slot)
    {
        GameObject ui = Instantiate(uiTemplate);
        ui.SetActive(true);
        ui.transform.SetParent(slots[slot], false);

        UiScrollEvent cell = ui.AddComponent<UiScrollEvent>();
        cell.Index = Wrap(mainIndex + slot - mainSlot);
        cell.scrolling = this;
        Button button = ui.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(cell.OnClick);
        }
        cells[slot] = cell;

        if (OnUiCreated != null)
        {
            OnUiCreated(cell, cell.Index);
        }
    }

    private void Select()
    {
        isSwaping = false;
        if (OnSelectedCurrent != null)
        {
            OnSelectedCurrent(cells[mainSlot], mainIndex);
        }
    }

    private int Wrap(int index)
    {
        return (index % dataCount + dataCount) % dataCount;
    }
}
