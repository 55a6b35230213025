/*
 * Holds one message box's text fields and buttons, and binds caller callbacks to the buttons by
 * position. Awake collects the assigned buttons in a fixed order, and MessageBox checks that their
 * count matches the callback list before calling SetButton. With isAutoClose on, No and Cancel
 * also close the box after their own callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MessageEvent : MonoBehaviour
{
    public RectTransform Message;

    [Header("------ [Text Field] ------")]
    [Tooltip("Title Text")]
    public Text TitleField;
    [Tooltip("Message Text")]
    public Text MessageField;

    [Header("------ [Default Button] ------")]
    [Tooltip("Preset Button")]
    public Button OkButton;
    [Tooltip("Preset Button")]
    public Button YesButton;
    [Tooltip("Preset Button")]
    public Button NoButton;
    [Tooltip("Preset Button")]
    public Button CancelButton;

    [Header("------ [Default Button Test] ------")]
    [Tooltip("Preset Button Text")]
    public Text OkButtonText;
    [Tooltip("Preset Button Text")]
    public Text YesButtonText;
    [Tooltip("Preset Button Text")]
    public Text NoButtonText;
    [Tooltip("Preset Button Text")]
    public Text CancelButtonText;

    [Header("------ [Extra: Custom Button] ------")]
    [Tooltip("Use this Custom Button to add extra button or unrelated to preset button, Note: Do not assign the same button that assigned on above")]
    public List<Button> CustomButtonList;
    [Tooltip("Custom Button Text")]
    public List<Text> CustomButtonTextList;
    List<Button> ButtonList;

    public GameObject TitleBox;

    [Header("------ [Extra Feature] ------")]
    [Tooltip("After press Cancel or No Button, it will auto destory the message box")]
    public bool isAutoClose = true;

    /// <summary>
    /// Set by MessageBox when the box is shown; Close() without arguments looks for the value
    /// DEFAULT.
    /// </summary>
    public string Id
    {
        get;
        set;
    }

    /// <summary>
    /// The order here fixes the callback indexes: with only Yes and No assigned, callback 0 goes to
    /// Yes and 1 to No, custom buttons follow all presets, and null fields take no index.
    /// </summary>
    public void Awake()
    {
        ButtonList = new List<Button>();

        if (OkButton != null)
        {
            ButtonList.Add(OkButton);
        }

        if (YesButton != null)
        {
            ButtonList.Add(YesButton);
        }

        if (NoButton != null)
        {
            ButtonList.Add(NoButton);
        }

        if (CancelButton != null)
        {
            ButtonList.Add(CancelButton);
        }

        foreach (Button button in CustomButtonList)
        {
            if (button != null)
            {
                ButtonList.Add(button);
            }
        }
    }

    public List<Button> getButtonList
    {
        get { return ButtonList; }
    }

    public void SetButton(List<Action<MessageEvent>> CallBack)
    {
        for (int i = 0; i < ButtonList.Count; i++)
        {
            if (CallBack[i] != null)
            {
                // Copies the entry so each listener keeps its own delegate; a null entry leaves
                // that button with no listener.
                Action<MessageEvent> callback = CallBack[i];
                ButtonList[i].onClick.AddListener(() => { callback(this); });
            }
        }

        if (isAutoClose)
        {
            AssignAutoClose();
        }
    }

    void AssignAutoClose()
    {
        if (NoButton != null)
        {
            NoButton.onClick.AddListener(AutoClose);
        }

        if (CancelButton != null)
        {
            CancelButton.onClick.AddListener(AutoClose);
        }
    }

    void AutoClose()
    {
        // Close(MessageEvent) does nothing for a box already removed from the list, so a callback
        // that closed the box itself causes no second Destroy.
        MessageBox.Close(this);
    }
}
