/*
 * Shows hints one at a time from a queue. Each hint is a child of the board, looked up by its
 * GameObject name. Show enqueues an id; only when the queue was empty does it activate that hint
 * and fade the overlay and scale the board in. Next drops the front id, then either swaps to the
 * next hint or animates out and hides on completion. previousId holds the last dequeued id so its
 * child can be deactivated. Init must run first, since it builds the table and the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HintBox : MonoBehaviour
{
    [SerializeField]
    private Image overlay;

    [SerializeField]
    private RectTransform board;

    private Dictionary<string, Transform> hintTable;
    private Queue<string> hintQueue;

    [SerializeField]
    private float transitionDuration = 0.2f;

    private string previousId = string.Empty;

    public void Init()
    {
        hintQueue = new Queue<string>();
        hintTable = new Dictionary<string, Transform>();

        for (int i = 0; i < board.transform.childCount; i++)
        {
            Transform child = board.transform.GetChild(i);

            // Children with the same name overwrite each other, so only the last one is reachable
            // by id.
            hintTable[child.name] = child;
            child.gameObject.SetActive(false);
        }

        Hide();
    }

    private void TransitionIn()
    {
        gameObject.SetActive(true);

        Color originalColor = overlay.color;
        originalColor.a = 0;
        overlay.color = originalColor;

        board.localScale = Vector3.zero;

        // An out-transition still running from the last Next is stopped, so its Hide does not
        // follow this show.
        LeanTween.cancel(overlay.gameObject);
        LeanTween.cancel(board.gameObject);
        // Unscaled time lets the fade run while the game's time scale is zero.
        LeanTween.alpha(overlay.rectTransform, 1.0f, transitionDuration)
            .setIgnoreTimeScale(true);

        LeanTween.scale(board, Vector3.one, transitionDuration)
            .setIgnoreTimeScale(true);
    }

    private void TransitionOut()
    {
        LeanTween.alpha(overlay.rectTransform, 0.0f, transitionDuration)
            .setIgnoreTimeScale(true);

        LeanTween.scale(board, Vector3.zero, transitionDuration)
            .setEase(LeanTweenType.easeInBack)
            .setIgnoreTimeScale(true).onComplete = Hide;
    }

    private void InvalidateHint(string id)
    {
        HidePreviousHint();

        // An unknown id shows no child but still holds its queue slot until Next removes it.
        if(hintTable.ContainsKey(id))
        {
            hintTable[id].gameObject.SetActive(true);
        }
    }

    private void HidePreviousHint()
    {
        if (hintTable.ContainsKey(previousId))
        {
            hintTable[previousId].gameObject.SetActive(false);
        }
    }

    private void Hide()
    {
        HidePreviousHint();

        gameObject.SetActive(false);
    }

    public void Show(string id)
    {
        hintQueue.Enqueue(id);

        // A count of 1 means the box was idle; later ids wait in the queue until Next reaches
        // them.
        if (hintQueue.Count == 1)
        {
            InvalidateHint(id);

            TransitionIn();
        }
    }

    public void Next()
    {
        if (IsQueueEmpty)
        {
            return;
        }

        previousId = hintQueue.Dequeue();

        if (hintQueue.Count > 0)
        {
            // Peek leaves the shown id at the front, so the following Next dequeues it into
            // previousId for hiding.
            string nextId = hintQueue.Peek();
            InvalidateHint(nextId);
        }
        else
        {
            TransitionOut();
        }
    }

    public bool IsQueueEmpty
    {
        get
        {
            return hintQueue.Count == 0;
        }
    }
}
