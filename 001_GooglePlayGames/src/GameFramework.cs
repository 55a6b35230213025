using Galretix.Framework.Util;
using UnityEngine;

/// <summary>
/// Application-wide glue: applies the saved options to the audio and confirms quitting.
/// </summary>
public class GameFramework : Singleton<GameFramework>
{
    /// <summary>
    /// Holds the exit dialog; made on first use, since this object lives outside any scene.
    /// </summary>
    private Canvas canvas;

    /// <summary>
    /// Mutes the music and the sound effects as GameConfig's BGMOn and SFXOn say.
    /// </summary>
    public void ApplyGameConfig()
    {
        GameConfig config = Singleton<GameDataManager>.Instance.GameConfig;
        GameData data = Singleton<GameDataManager>.Instance.GameData;

        AudioManager.Instance.Mute(data.AudioGroupBGM, !config.BGMOn);
        AudioManager.Instance.Mute(data.AudioGroupSFX, !config.SFXOn);
    }

    /// <summary>
    /// Asks yes/no; yes quits the application. Back answers no.
    /// </summary>
    public void ConfirmExit()
    {
        if (canvas == null)
        {
            canvas = new GameObject("ExitCanvas").AddComponent<Canvas>();
            canvas.transform.SetParent(transform, false);
        }

        MessageEvent message = MessageBox.ShowMessageYesNo(canvas, "Exit", "Are you sure you want to quit the game?", e =>
        {
            MessageBox.Close(e);
            BackNavigation.Instance.RemoveEvent();
            Application.Quit();
        }, e =>
        {
            GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON);
            MessageBox.Close(e);
            BackNavigation.Instance.RemoveEvent();
        });

        BackNavigation.Instance.RegisterEvent(() =>
        {
            MessageBox.Close(message);
            BackNavigation.Instance.RemoveEvent();
        });
    }
}
