/*
 * Pause overlay built on the options menu. It shows or hides itself, picks the main-menu or
 * story-mode label from the current play mode, and forwards resume and main-menu taps to the
 * callbacks handed in by TransitionIn. Both transitions are delayed calls in unscaled time, so
 * they complete while the game is paused. Taps on resume and main menu are ignored while
 * isInputAllowed is false.
 */
using System;
using Galretix.Framework.Util;
using UnityEngine;

public class PauseMenu : OptionsMenu
{
    private Action onResumeCallback;
    private Action onMainMenuCallback;
    private float transitionDuration;

    [SerializeField]
    private StaticTutorialPage staticTutorialPage;

    [SerializeField]
    private GameObject mainMenuLabel;

    [SerializeField]
    private GameObject storyModeLabel;

    private bool isInputAllowed = true;

    public void Init()
    {
        staticTutorialPage.Init();

        Hide();
    }

    public void OnTapResume()
    {
        if(!isInputAllowed)
        {
            return;
        }

        // The tutorial page is closed before resuming, so it does not stay open over play.
        staticTutorialPage.Hide();
        if(onResumeCallback != null)
        {
            onResumeCallback();
        }
    }

    public void OnTapMainMenu()
    {
        if (!isInputAllowed)
        {
            return;
        }

        if (onMainMenuCallback != null)
        {
            onMainMenuCallback();
        }
    }

    public void OnTapTutorials()
    {
        staticTutorialPage.Show();
    }

    public void TransitionIn(Action onResumeCallback, Action onMainMenuCallback, Action onCompleteCallback = null)
    {
        Show();

        // Each TransitionIn replaces both callbacks, so only the latest pair answers taps.
        this.onResumeCallback = onResumeCallback;
        this.onMainMenuCallback = onMainMenuCallback;

        LeanTween.delayedCall(transitionDuration, onCompleteCallback)
            .setIgnoreTimeScale(true);
    }

    public void TransitionOut(Action onCompleteCallback = null)
    {
        // The combined delegate runs Hide first, then onCompleteCallback; adding a null callback
        // leaves only Hide.
        LeanTween.delayedCall(transitionDuration, new Action(Hide) + onCompleteCallback)
            .setIgnoreTimeScale(true);
    }

    public void Show()
    {
        gameObject.SetActive(true);

        // The play mode is read on every Show, so the label follows the current mode rather than
        // the one at Init.
        bool isStoryMode = Singleton<GameDataManager>.Instance.GameData.GamePlayMode == GamePlayMode.STORYMODE;
        mainMenuLabel.SetActive(!isStoryMode);
        storyModeLabel.SetActive(isStoryMode);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void LockInput()
    {
        isInputAllowed = false;
    }

    private void UnlockInput()
    {
        isInputAllowed = true;
    }
}
