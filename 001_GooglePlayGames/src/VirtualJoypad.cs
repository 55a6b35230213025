/*
 * Gathers all touches each frame into begin, hold and end lists and reports them through
 * onTouchPress with ControllerID. Update sorts the touches by phase and places each non-empty list
 * in inputTable under its TouchEvent key. It then sends the table and clears it along with the
 * lists, so a frame without touches sends nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VirtualJoypad : MonoBehaviour {

    public System.Action<Hashtable,PlayerSlot> onTouchPress;
      /// <summary>
      /// Touch is a struct, so these lists hold snapshots of this frame's touches.
      /// </summary>
      List<Touch> TouchBeginList = new List<Touch>();
      List<Touch> TouchEndList = new List<Touch>();
      List<Touch> TouchHoldList = new List<Touch>();
     Hashtable inputTable = new Hashtable();

    PlayerSlot ControllerID;
    
    public PlayerSlot setControllerID
    {
        get 
        { 
            return ControllerID;
        }
        set
        {
            ControllerID = value;
        }

    }

	void Update()
    {
        TouchPad();
        TouchAddToList();
        SentData();
	}

    void TouchPad()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                TouchSorting(Input.GetTouch(i));
            }
        }
    }

    void TouchSorting(Touch _touch)
    {
        if (_touch.phase == TouchPhase.Began)
        {
            TouchBeginList.Add(_touch);
        }
        else if (_touch.phase == TouchPhase.Moved || _touch.phase == TouchPhase.Stationary)
        {
            TouchHoldList.Add(_touch);
        }
        else if (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled)
        {
            TouchEndList.Add(_touch);
        }
    }

    void TouchAddToList()
    {
        if (TouchBeginList.Count > 0)
        {
            // Lists are stored by reference, and a key is present only in frames where that phase
            // occurred.
            if (!inputTable.ContainsKey(TouchEvent.TOUCH_BEGIN))
            {
                inputTable.Add(TouchEvent.TOUCH_BEGIN, TouchBeginList);
            }
            else
            {
                inputTable[TouchEvent.TOUCH_BEGIN] = TouchBeginList;
            }
        }
        
        if (TouchHoldList.Count > 0)
        {
            if (!inputTable.ContainsKey(TouchEvent.TOUCH_HOLD))
            {
                inputTable.Add(TouchEvent.TOUCH_HOLD, TouchHoldList);
            }
            else
            {
                inputTable[TouchEvent.TOUCH_HOLD] = TouchHoldList;
            }
        }
        
        if (TouchEndList.Count > 0)
        {
            if (!inputTable.ContainsKey(TouchEvent.TOUCH_END))
            {
                inputTable.Add(TouchEvent.TOUCH_END, TouchEndList);
            }
            else
            {
                inputTable[TouchEvent.TOUCH_END] = TouchEndList;
            }

        }      
    }

    void SentData()
    {
        if (inputTable.Count > 0)
        {
            // onTouchPress must be assigned whenever touches exist; the receiver gets the shared
            // table and lists, which are cleared right after it returns.
            onTouchPress(inputTable,ControllerID);
            inputTable.Clear();
            TouchBeginList.Clear();
            TouchHoldList.Clear();
            TouchEndList.Clear();
        }
    }
}
