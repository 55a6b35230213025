using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Static manager that creates dialog boxes from prefabs under the given canvas and keeps track of
/// the open ones.
/// </summary>
public class MessageBox : MonoBehaviour
{
    private enum MessageBoxType
    {
        OK,
        YES_NO,
        YES_NO_CANCEL,
        CUSTOM,
    }

    /// <summary>
    /// Loaded from Resources on first use and cached for later calls.
    /// </summary>
    public static GameObject YesNoPrefab;
    public static GameObject YesNoCancelPrefab;
    public static GameObject OkPrefab;
    /// <summary>
    /// Every open dialog is recorded here so the Close overloads can find and destroy it.
    /// </summary>
    static List<MessageEvent> MessageEventList;

    static string DefualtPath = "Prefabs/UI/MessageBox/";

    /// <summary>
    /// Show MessageBox with Yes & No Button
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="YesCallBack"></param>
    /// <param name="NoCallBack"></param>
    public static MessageEvent ShowMessageYesNo(Canvas canvas, string title, string message, Action<MessageEvent> YesCallBack, Action<MessageEvent> NoCallBack)
    {
        if (YesNoPrefab == null)
        {
            YesNoPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxYesNo", typeof(GameObject));
        }

        // The error is only logged; the call still goes on with a null prefab.
        if (YesNoPrefab == null)
        {
            Debug.LogError("[MessageBox] Unable to load defualt path Meessage Box");
        }

        List<Action<MessageEvent>> callbacks = new List<Action<MessageEvent>>();
        callbacks.Add(YesCallBack);
        callbacks.Add(NoCallBack);

        // Every dialog opened through the default overloads gets the id "DEFAULT", so opening one
        // closes the previous default dialog.
        MessageEvent message_event = CreateMessageEvent(canvas, YesNoPrefab, "DEFAULT", title, message, new Vector2(0, 0), callbacks);
        return message_event;
    }

    /// <summary>
    /// Show MessageBox with Yes & No Button
    /// </summary>
    /// <param name="prefabPath"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="YesCallBack"></param>
    /// <param name="NoCallBack"></param>
    public static MessageEvent ShowMessageYesNo(Canvas canvas, string prefabPath, string title, string message, Action<MessageEvent> YesCallBack, Action<MessageEvent> NoCallBack)
    {
        GameObject messageBoxPrefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));

        if (messageBoxPrefab == null)
        {
            Debug.LogError("[MessageBox] Unable to load assigned path Meessage Box");
        }

        List<Action<MessageEvent>> CallBack = new List<Action<MessageEvent>>();
        CallBack.Add(YesCallBack);
        CallBack.Add(NoCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, messageBoxPrefab, "DEFAULT", title, message, new Vector2(0, 0), CallBack);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with Yes & No Button
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="id"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="YesCallBack"></param>
    /// <param name="NoCallBack"></param>
    public static MessageEvent ShowMessageYesNo(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, Action<MessageEvent> YesCallBack, Action<MessageEvent> NoCallBack)
    {
        List<Action<MessageEvent>> callbacks = new List<Action<MessageEvent>>();
        callbacks.Add(YesCallBack);
        callbacks.Add(NoCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, prefab, id, title, message, pos, callbacks);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with Yes, No & Cancel Button
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="YesCallBack"></param>
    /// <param name="NoCallBack"></param>
    /// <param name="CancelCallBack"></param>
    /// <returns></returns>
    public static MessageEvent ShowMessageYesNoCancel(Canvas canvas, string title, string message, Action<MessageEvent> YesCallBack, Action<MessageEvent> NoCallBack, Action<MessageEvent> CancelCallBack)
    {
        if (YesNoCancelPrefab == null)
        {
            YesNoCancelPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxYesNoCancel", typeof(GameObject));
        }

        List<Action<MessageEvent>> callbacks = new List<Action<MessageEvent>>();
        callbacks.Add(YesCallBack);
        callbacks.Add(NoCallBack);
        callbacks.Add(CancelCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, YesNoCancelPrefab, "DEFAULT", title, message, new Vector2(0, 0), callbacks);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with Yes, No & Cancel Button
    /// </summary>
    /// <param name="prefabPath"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="YesCallBack"></param>
    /// <param name="NoCallBack"></param>
    /// <param name="CancelCallBack"></param>
    /// <returns></returns>
    public static MessageEvent ShowMessageYesNoCancel(Canvas canvas, string prefabPath, string title, string message, Action<MessageEvent> YesCallBack, Action<MessageEvent> NoCallBack, Action<MessageEvent> CancelCallBack)
    {
        GameObject messageBoxPrefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));

        List<Action<MessageEvent>> callbacks = new List<Action<MessageEvent>>();
        callbacks.Add(YesCallBack);
        callbacks.Add(NoCallBack);
        callbacks.Add(CancelCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, messageBoxPrefab, "DEFAULT", title, message, new Vector2(0, 0), callbacks);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with Yes, No & Cancel Button
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="id"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="YesCallBack"></param>
    /// <param name="NoCallBack"></param>
    /// <param name="CancelCallBack"></param>
    /// <returns></returns>
    public static MessageEvent ShowMessageYesNoCancel(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, Action<MessageEvent> YesCallBack, Action<MessageEvent> NoCallBack, Action<MessageEvent> CancelCallBack)
    {
        List<Action<MessageEvent>> callbacks = new List<Action<MessageEvent>>();
        callbacks.Add(YesCallBack);
        callbacks.Add(NoCallBack);
        callbacks.Add(CancelCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, prefab, id, title, message, pos, callbacks);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with Ok Button
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="OkCallBack"></param>
    /// <returns></returns>
    public static MessageEvent ShowMessageOk(Canvas canvas, string title, string message, Action<MessageEvent> OkCallBack)
    {
        if (OkPrefab == null)
        {
            OkPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxOk", typeof(GameObject));
        }

        List<Action<MessageEvent>> CallBack = new List<Action<MessageEvent>>();
        CallBack.Add(OkCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, OkPrefab, "DEFAULT", title, message, new Vector2(0, 0), CallBack);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with Ok Button
    /// </summary>
    /// <param name="prefabPath"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="OkCallBack"></param>
    /// <returns></returns>
    public static MessageEvent ShowMessageOk(Canvas canvas, string prefabPath, string title, string message, Action<MessageEvent> OkCallBack)
    {
        GameObject messageBoxPrefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));

        List<Action<MessageEvent>> CallBack = new List<Action<MessageEvent>>();
        CallBack.Add(OkCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, messageBoxPrefab, "DEFAULT", title, message, new Vector2(0, 0), CallBack);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with Ok Button
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="id"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="OkCallBack"></param>
    /// <returns></returns>
    public static MessageEvent ShowMessageOk(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, Action<MessageEvent> OkCallBack)
    {
        List<Action<MessageEvent>> CallBack = new List<Action<MessageEvent>>();
        CallBack.Add(OkCallBack);

        MessageEvent messageindex = CreateMessageEvent(canvas, prefab, id, title, message, pos, CallBack);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with custom Callback
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="callBackList">Make your own callback on the order of the buttons</param>
    /// <returns></returns>
    public static MessageEvent ShowMessageBox(Canvas canvas, string title, string message, List<Action<MessageEvent>> callBackList)
    {
        // Uses OkPrefab, loaded here as ShowMessageOk loads it when no call has yet.
        if (OkPrefab == null)
        {
            OkPrefab = (GameObject)Resources.Load(DefualtPath + "MessageBoxOk", typeof(GameObject));
        }

        MessageEvent messageindex = CreateMessageEvent(canvas, OkPrefab, "DEFAULT", title, message, new Vector2(0, 0), callBackList);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with custom Callback
    /// </summary>
    /// <param name="prefabPath"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="callBackList">Make your own callback on the order of the buttons</param>
    /// <returns></returns>
    public static MessageEvent ShowMessageBox(Canvas canvas, string prefabPath, string title, string message, List<Action<MessageEvent>> callBackList)
    {
        GameObject messageBoxPrefab = (GameObject)Resources.Load(prefabPath, typeof(GameObject));

        MessageEvent messageindex = CreateMessageEvent(canvas, messageBoxPrefab, "DEFAULT", title, message, new Vector2(0, 0), callBackList);

        return messageindex;
    }

    /// <summary>
    /// Show MessageBox with custom Callback
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="id"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="callBackList">Make your own callback on the order of the buttons</param>
    /// <returns></returns>
    public static MessageEvent ShowMessageBox(Canvas canvas, GameObject prefab, string id, string title, string message, Vector2 pos, List<Action<MessageEvent>> callBackList)
    {
        MessageEvent messageindex = CreateMessageEvent(canvas, prefab, id, title, message, pos, callBackList);

        return messageindex;
    }

    /// <summary>
    /// Create Instance of Message Box Prefab
    /// </summary>
    /// <param name="messageBoxPrefab"></param>
    /// <returns></returns>
    public static GameObject CreateMessageBox(Canvas canvas, GameObject messageBoxPrefab)
    {
        if (MessageEventList == null)
        {
            MessageEventList = new List<MessageEvent>();
        }

        GameObject messageBox = (GameObject)Instantiate(messageBoxPrefab, new Vector3(0, 0, 0), Quaternion.identity);
        // Setting the parent with false keeps the prefab's local layout rather than its world
        // position.
        messageBox.transform.SetParent(canvas.transform, false);

        return messageBox;
    }

    /// <summary>
    /// Make Instance Message Box, Assigned Id, Assigned Header/Title & Message, Custom Instance Button CallBack
    /// </summary>
    /// <param name="messageBoxPrefab"></param>
    /// <param name="id"></param>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="CallBackList"></param>
    /// <returns></returns>
    public static MessageEvent CreateMessageEvent(Canvas canvas, GameObject messageBoxPrefab, string id, string title, string message, Vector2 pos, List<Action<MessageEvent>> CallBackList)
    {
        // The callbacks are matched to buttons by position, in the order MessageEvent.Awake
        // collects them: Ok, Yes, No, Cancel, then custom.
        GameObject messageBox = CreateMessageBox(canvas, messageBoxPrefab);
        MessageEvent messageEvent = messageBox.GetComponent<MessageEvent>();

        // Auto adjsut pos
        if (messageEvent.Message != null)
        {
            messageEvent.Message.localPosition = pos;
        }

        // trigger error message
        if (messageEvent.getButtonList.Count != CallBackList.Count)
        {
            messageEvent.TitleField.color = Color.red;
            messageEvent.TitleField.text = "ERROR";
            messageEvent.MessageField.color = Color.red;

            if (messageEvent.getButtonList.Count > CallBackList.Count)
            {
                for (int i = CallBackList.Count; i < messageEvent.getButtonList.Count; i++)
                {
                    Debug.LogError("[MessageBox] Unassign Button: " + messageEvent.getButtonList[i].name);
                }
                messageEvent.MessageField.text = "Number of Unassign Button: " + (messageEvent.getButtonList.Count - CallBackList.Count);
            }
            else
            {
                for (int i = messageEvent.getButtonList.Count; i < CallBackList.Count; i++)
                {
                    Debug.LogError("[MessageBox] Unassign Action Delegate: " + CallBackList[i].Method);
                }
                messageEvent.MessageField.text = "Number of Unassign Action Delegate: " + (CallBackList.Count - messageEvent.getButtonList.Count);
            }
        }
        else
        {
            messageEvent.SetButton(CallBackList);
            messageEvent.Id = id;
            messageEvent.MessageField.text = message;
            messageEvent.TitleField.text = title;
            
            // Closes one existing dialog with the same id before this one is recorded, so at most
            // one box per id is tracked at a time.
            Close(id);
            MessageEventList.Add(messageEvent);

            return messageEvent;
        }

        return messageEvent;
    }

    /// <summary>
    /// Call to the the message box index and close window
    /// </summary>
    /// <param name="messageEvent"></param>
    public static void Close(MessageEvent messageEvent)
    {
        if (MessageEventList != null)
        {
            for (int i = MessageEventList.Count - 1; i >= 0; i--)
            {
                if (MessageEventList[i] == messageEvent)
                {
                    MessageEventList.Remove(messageEvent);
                    Destroy(messageEvent.gameObject);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Call to the the message box index and close window
    /// </summary>
    /// <param name="id"></param>
    public static void Close(string id)
    {
        if (MessageEventList != null)
        {
            MessageEvent message = null;

            for (int i = MessageEventList.Count - 1; i >= 0; i--)
            {
                // Also removes each null entry it meets on the way, and removes at most one live
                // entry per call.
                if (MessageEventList[i].Id == id || MessageEventList[i] == null)
                {
                    // clear any missed references
                    message = MessageEventList[i];
                    MessageEventList.Remove(message);
                    if (message != null)
                    {
                        break;
                    }
                }
            }

            if (message != null)
            {
                // Destroys the object of the entry it found.
                Destroy(message.gameObject);
            }
        }
    }

    /// <summary>
    /// Call to the the message box default index
    /// </summary>
    public static void Close()
    {
        if (MessageEventList != null)
        {
            for (int i = MessageEventList.Count - 1; i >= 0; i--)
            {
                // Closes only the most recently added live box that has the default id.
                if (MessageEventList[i] != null && MessageEventList[i].Id == "DEFAULT")
                {
                    MessageEvent messageEvent = MessageEventList[i];
                    MessageEventList.Remove(messageEvent);
                    Destroy(messageEvent.gameObject);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Close All Message inside the Manager
    /// </summary>
    public static void CloseAll()
    {
        if (MessageEventList != null)
        {
            for (int i = 0; i < MessageEventList.Count; i++)
            {
                MessageEvent messageEvent = MessageEventList[i];
                if (messageEvent != null)
                {
                    Destroy(messageEvent.gameObject);
                }
            }

            // Replacing the list drops all entries after their objects have been queued for
            // destruction.
            MessageEventList = new List<MessageEvent>();
        }
    }

    /// <summary>
    /// Get Number of Opened MessageBox
    /// </summary>
    public static int GetMessageEventCount()
    {
        if (MessageEventList == null)
        {
            return 0;
        }

        return MessageEventList.Count;
    }
}
