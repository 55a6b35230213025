using System;
using System.Collections.Generic;
using Galretix.Framework.Util;
using UnityEngine;

/// <summary>
/// Android back button handling. The newest registered handler is the current one, and Escape
/// runs it while IsOn; the older ones wait on a stack until RemoveEvent brings them back.
/// </summary>
public class BackNavigation : Singleton<BackNavigation>
{
    private readonly Stack<Action> stack = new Stack<Action>();
    private Action current;

    /// <summary>
    /// When false, Escape is ignored; dialogs switch it off and restore it.
    /// </summary>
    public bool IsOn = true;

    /// <summary>
    /// Makes the handler current; the previous one waits under it.
    /// </summary>
    public void RegisterEvent(Action action)
    {
        if (current != null)
        {
            stack.Push(current);
        }
        current = action;
    }

    /// <summary>
    /// Drops the current handler; the one under it becomes current again.
    /// </summary>
    public void RemoveEvent()
    {
        current = stack.Count > 0 ? stack.Pop() : null;
    }

    /// <summary>
    /// Drops the waiting handlers under the current one.
    /// </summary>
    public void Clear()
    {
        stack.Clear();
    }

    /// <summary>
    /// Drops the current handler, so Escape does nothing until another is registered.
    /// </summary>
    public void ClearDelegate()
    {
        current = null;
    }

    private void Update()
    {
        if (IsOn && current != null && Input.GetKeyDown(KeyCode.Escape))
        {
            current();
        }
    }
}
