using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs queued actions one after another. An action queued with autoEnd finishes as soon as it
/// has run; any other holds the queue until End is called. Belongs to the scene it was made in.
/// </summary>
public class EventQueueSystem : MonoBehaviour
{
    private static EventQueueSystem instance;

    private readonly Queue<KeyValuePair<Action, bool>> queue = new Queue<KeyValuePair<Action, bool>>();
    private bool isRunning;

    /// <summary>
    /// The scene's queue, made when first asked for.
    /// </summary>
    public static EventQueueSystem Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("EventQueueSystem").AddComponent<EventQueueSystem>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Adds the action; it runs at once when nothing else is running.
    /// </summary>
    public void Enqueue(Action action, bool autoEnd)
    {
        queue.Enqueue(new KeyValuePair<Action, bool>(action, autoEnd));
        RunNext();
    }

    /// <summary>
    /// Finishes the running action and starts the next.
    /// </summary>
    public void End()
    {
        isRunning = false;
        RunNext();
    }

    private void RunNext()
    {
        while (!isRunning && queue.Count > 0)
        {
            KeyValuePair<Action, bool> item = queue.Dequeue();
            isRunning = true;
            item.Key();
            if (item.Value)
            {
                isRunning = false;
            }
        }
    }
}
