/*
 * Wraps one UiScrolling reel. It keeps its own shuffled copy of the slot IDs, loads the reel with
 * one slot per ID, and forwards the reel's created and current-selection events to the OnCreate
 * and OnCurrent callbacks. SetSlotIDList must run before Initialization, because Load uses the
 * list's count.
 */
using System;
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;
using Random = System.Random;

public class SlotMechineScrolling : MonoBehaviour
{
public UiScrolling uiScrolling;
public GameObject SlotTemplate;
public GameObject UiTemplate;

public Action<UiScrollEvent, string, SlotMechineScrolling> OnCreate;
public Action<UiScrollEvent> OnCurrent;
private int StartingDataIndex = 0;
public int StartingSlotIndex = 3;

public List<string> SlotIdList = new List<string>();

public void SetSlotIDList(List<string> slotIdList)
{
    // Appends to the existing list, so each call makes it longer.
    foreach (var item in slotIdList)
    {
        SlotIdList.Add(item);
    }
    
    // Fisher–Yates shuffle seeded from Unity's generator. Each step swaps position n with a random
    // k in 0..n, so every order is equally likely.
    Random rng = new Random(UnityEngine.Random.Range(0, int.MaxValue));  
    int n = SlotIdList.Count; 
    while (n > 1) {  
        n--;  
        int k = rng.Next(n + 1);  
        var value = SlotIdList[k];  
        SlotIdList[k] = SlotIdList[n];  
        SlotIdList[n] = value;  
    }  
}

public void Initialization()
{
    uiScrolling.OnSelectedCurrent += OnSelectedCurrent;
    uiScrolling.OnSelectedPrevious += OnSelectedPervious;
    uiScrolling.OnUiCreated += OnCreated;
    GameObject RectTran = uiScrolling.Load(SlotIdList.Count, SlotTemplate, new GameObject("Puzzle Piece", typeof(RectTransform)), StartingSlotIndex, StartingDataIndex, "Ui Scrolling: " + gameObject.name);
    // The reel object Load returns is put under this component with zero position and unit scale.
    RectTran.transform.SetParent(gameObject.transform);
    RectTran.transform.localPosition = Vector3.zero;
    RectTran.transform.localScale = Vector3.one;
}

private void OnSelectedCurrent(UiScrollEvent ui, int index)
{
    if (OnCurrent != null)
    {
        OnCurrent(ui);
    }
}

private void OnSelectedPervious(UiScrollEvent ui, int index)
{
}

private void OnCreated(UiScrollEvent ui, int index)
{
    if (OnCreate != null)
    {
        OnCreate(ui, SlotIdList[index], this);
    }
}

/// <summary>
/// Returns the first index holding ID, or 0 when it is absent, which looks the same as a match at
/// index 0.
/// </summary>
public int GetSlotIndex(string ID)
{
    for (int i = 0; i < SlotIdList.Count; i++)
    {
        if (ID == SlotIdList[i])
        {
            return i;
        }
    }
    return 0;
}
}
