/*
 * Reports presses of an on-screen button. ButtonDown and ButtonUp each rebuild inputTable with a
 * single VButtonEvent entry mapped to this button's key. They pass it with the controller ID to
 * onButton, which must be assigned first.
 */
using System.Collections;
using UnityEngine;

public class VirtualButton : MonoBehaviour {

    PlayerSlot ControllerID;
    VButtonKey vButtonKey;
    public System.Action<Hashtable,PlayerSlot> onButton;

    Hashtable inputTable = new Hashtable();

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
    public VButtonKey setVButtonKey
    {
        get
        {
            return vButtonKey;
        }
        set
        {
            vButtonKey = value;
        }
    }

    public void ButtonDown()
    {
        // The table is reused, so a receiver that keeps it will see it cleared on the next press.
        inputTable.Clear();
        inputTable.Add(VButtonEvent.BUTTON_DOWN,vButtonKey);
        onButton(inputTable,ControllerID);
    }
    public void ButtonUp()
    {
        inputTable.Clear();
        inputTable.Add(VButtonEvent.BUTTON_UP,vButtonKey);
        onButton(inputTable, ControllerID);
    }

}
