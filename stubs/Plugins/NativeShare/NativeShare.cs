// Stand-in for the NativeShare plugin: the phone's share sheet, here a line in the log.
using UnityEngine;

/// <summary>
/// Hands a picture and its caption to the system's share sheet.
/// </summary>
public static class NativeShare
{
    /// <summary>
    /// Shares the screenshot with the text; the stand-in logs what would be shared.
    /// </summary>
    public static void ShareScreenshotWithText(Texture2D screenshot, string text)
    {
        Debug.Log("[NativeShare] " + screenshot.width + "x" + screenshot.height + ": " + text);
    }
}
