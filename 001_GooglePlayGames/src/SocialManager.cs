/*
 * Computes a screenshot sampling factor from the screen width and shares a screenshot with a
 * caption through NativeShare, then tells the caller it succeeded.
 */
using System;
using Galretix.Framework.Util;
using UnityEngine;

public class SocialManager : MonoBehaviour
{
private Action pendingAction = null;
private bool isVerbose = false;

/// <summary>
/// Runs once before the class is first used. Widths above 1024 give 1024/width, so 2048 gives 0.5;
/// narrower screens give 1.
/// </summary>
static SocialManager()
{
    if(Screen.width > 1024)
    {
        SCREENSHOT_SAMPLE_RATE = (1.0f / (Screen.width/(float)1024));
    }
    else
    {
        SCREENSHOT_SAMPLE_RATE = 1.0f;   
    }
}

public static float SCREENSHOT_SAMPLE_RATE { get; private set; }

private void Awake()
{
}

private void Log(string message)
{
    if (!isVerbose)
    {
        return;
    }
    Debug.Log("[SocialManager] "+message);
}

public void NativeShareScreenshot(Texture2D screenshot, string caption, Action onSuccessCallback, Action<bool> onFailCallback)
{
    NativeShare.ShareScreenshotWithText(screenshot, caption);

    // Success is reported as soon as the share call returns; this method never calls
    // onFailCallback.
    if(onSuccessCallback != null)
        onSuccessCallback();
}
}
