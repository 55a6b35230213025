/*
 * Collects keyboard input each frame and reports it through onKeyPress together with ControllerID.
 * OnGUI records each distinct key seen in a key event. Update then checks those keys through Input
 * for down, held and up states, fills inputTable by KeyEvent, drops released keys from tracking,
 * and sends and clears the table. A key stays tracked from its first GUI event until Input reports
 * its release.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KeyBoard : MonoBehaviour {

    public System.Action<Hashtable,PlayerSlot> onKeyPress;
    List<KeyCode> keyDownList = new List<KeyCode>();
    List<KeyCode> keyUpList = new List<KeyCode>();
    List<KeyCode> KeyPressList = new List<KeyCode>();
    /// <summary>
    /// Keys seen through OnGUI and not yet released; each key appears only once.
    /// </summary>
    List<KeyCode> keyPressedList = new List<KeyCode>();
    /// <summary>
    /// Indices into keyPressedList, gathered in ascending order within a single pass.
    /// </summary>
    List<int> keyRemoveList = new List<int>();
    Hashtable inputTable = new Hashtable();
    KeyCode firstKey;
    PlayerSlot controllerID;
    
    public PlayerSlot ControllerID
    {
        get
        {
            return controllerID;
        }
        set
        {
            controllerID = value;
        }
    }
   

	void Start () {
	
	}
	
	void Update () {
        KeyBoardButton();
        KeyBoardClearKey();
        SentData();
	}
    void OnGUI()
    {
        Event e = Event.current;

        if (e.isKey && e.keyCode != KeyCode.None && !keyPressedList.Contains( e.keyCode)) 
            keyPressedList.Add( e.keyCode);
    }
    void KeyBoardButton()
    {
        if (keyPressedList.Count > 0)
        {
            for (int i = 0; i < keyPressedList.Count; i++)
            {
                if (Input.GetKeyDown(keyPressedList[i]))
                {
                    keyDownList.Add(keyPressedList[i]);
                    // The table stores the list itself, so keys added later in the same pass are
                    // still included.
                    if (inputTable.ContainsKey(KeyEvent.KEY_DOWN))
                    {
                        inputTable[KeyEvent.KEY_DOWN] = keyDownList;
                    }
                    else
                    {
                        inputTable.Add(KeyEvent.KEY_DOWN, keyDownList);
                    }
                }
                if (Input.GetKey(keyPressedList[i]))
                {    
                    KeyPressList.Add(keyPressedList[i]);

                    if (inputTable.ContainsKey(KeyEvent.KEY_HOLD))
                    {
                        inputTable[KeyEvent.KEY_HOLD] = KeyPressList;
                    }
                    else
                    {
                        inputTable.Add(KeyEvent.KEY_HOLD, KeyPressList);
                    }
                }
                if (Input.GetKeyUp(keyPressedList[i]))
                {
                    keyUpList.Add(keyPressedList[i]);
                    if (inputTable.ContainsKey(KeyEvent.KEY_UP))
                    {
                        inputTable[KeyEvent.KEY_UP] = keyUpList;
                    }
                    else
                    {
                        inputTable.Add(KeyEvent.KEY_UP, keyUpList);
                    }
                    // Removal is deferred so that the loop's indices stay valid.
                    keyRemoveList.Add(i);
                }
            }

        }
    }
    void KeyBoardClearKey()
    {
        if (keyRemoveList.Count > 0)
        {
            // Removing from the highest index first keeps the lower indices pointing at the same
            // keys; for example, removing 3 and then 1 from five keys leaves the right three.
            for (int i = keyRemoveList.Count - 1; i >= 0; i--)
            {
                keyPressedList.RemoveAt(keyRemoveList[i]);
            }
            keyRemoveList.Clear();
        }
    }
	
    void SentData()
    {
        if (inputTable.Count > 0)
        {
            // onKeyPress must be assigned whenever any key event occurs. The receiver gets the
            // same table and lists that are cleared right after it returns, so it must use them
            // before returning.
            onKeyPress(inputTable,ControllerID);
            inputTable.Clear();
            keyDownList.Clear();
            keyUpList.Clear();
            KeyPressList.Clear();
        }
    }


    
}
