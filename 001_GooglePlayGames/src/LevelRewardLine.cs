/*
 * Shows one reward line in the UI, switching between a coin row and a skill-point row and
 * optionally popping it in with a LeanTween scale animation. Show fills the text through
 * Invalidate, then either calls the callback at once or runs the tween; SkipToEnd cancels a
 * running tween and snaps to full scale.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelRewardLine : MonoBehaviour {

    private const float ANIMATION_DURATION = 0.2f;
    private const string SKILLPOINT_FORMAT = "SKILL POINTS {0:n0}";
    private const string COIN_FORMAT = "{0:n0}";

    [SerializeField] private Text plainText;
    [SerializeField] private Text coinText;
    [SerializeField] private GameObject plainLine;
    [SerializeField] private GameObject coinLine;

    private LTDescr activeTween;

    protected void Invalidate(StoryRewardType type, int amount)
    {
        String format = SKILLPOINT_FORMAT;
        Text activeText = plainText;

        // Every type other than Coin uses the plain row with the skill-point format; "n0" adds
        // group separators and no decimals.
        if (type == StoryRewardType.Coin)
        {
            format = COIN_FORMAT;
            activeText = coinText;
        }

        plainLine.SetActive(type != StoryRewardType.Coin);
        coinLine.SetActive(type == StoryRewardType.Coin);

        activeText.text = String.Format(format, amount);
    }

    public void Show(StoryRewardType type, int amount, bool isInstant = false, Action onCompleteCallback = null)
    {
        gameObject.SetActive(true);

        Invalidate(type, amount);

        if (isInstant)
        {
            if (onCompleteCallback != null)
            {
                onCompleteCallback();
            }
        }
        else
        {
            RectTransform rt = (RectTransform)transform;
            rt.localScale = Vector3.zero;
            activeTween = LeanTween.scale(rt, Vector3.one, ANIMATION_DURATION);
            // Combining the delegates clears activeTween before the caller's callback runs; a null
            // callback leaves only the clearing step.
            activeTween.onComplete = (Action)NullActiveTween + onCompleteCallback;
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SkipToEnd()
    {
        CancelActiveTween();
        SetToOriginalScale();
    }

    private void CancelActiveTween()
    {
        if (activeTween != null)
        {
            activeTween.cancel();
        }

        // Cleared even when no tween was stored, so later calls see no stale reference.
        NullActiveTween();
    }

    private void NullActiveTween()
    {
        activeTween = null;
    }

    private void SetToOriginalScale()
    {
        RectTransform rt = (RectTransform)transform;
        rt.localScale = Vector3.one;

    }
}
