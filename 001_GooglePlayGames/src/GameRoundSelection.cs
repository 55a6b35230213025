/*
 * Holds the round count chosen on the round selection page, 3 by default, and moves the main menu
 * back to the effect page or on into the game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Galretix.Framework.Util;

public class GameRoundSelection : MonoBehaviour {
    #region Public Fields
    public bool needReset;
    public List<GameObject> HeighlightList;
    #endregion

    #region Private Fields
    /// <summary>
    /// Read through GetRound. OnRound sets it from the button's argument, and Reset restores it to
    /// 3.
    /// </summary>
    private int Round = 3;
    private MainMenuScript mainMenu;
    #endregion
    public MainMenuScript SetMainMenuScript
    {
        set
        {
            this.mainMenu = value;
        }
    }

    public int GetRound {
        get {
        return Round;
        }
    }
    public void OnBack()
    {
        needReset = true;
        this.mainMenu.isBackButton = true;
        GameAudio.Instance.Play(UISoundEffect.BACK_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        this.mainMenu.Load(MenuPage.EFFECT);
    }

    public void OnNext()
    {
        GameAudio.Instance.Play(UISoundEffect.STADIUM_SCELECT, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        GameAudio.Instance.Play(UISoundEffect.GAME_ENTER, 0.25f, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        this.mainMenu.onLoadGameScene();
    }

    public void OnRound(int round)
    {
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0, Singleton<GameDataManager>.Instance.GameData.AudioChannelUISFX);
        Round = round;
    }

    /// <summary>
    /// Restores the default of 3 rounds and shows only the second of the three highlights.
    /// </summary>
    public void Reset()
    {
        Round = 3;
        HeighlightList[0].SetActive(false);
        HeighlightList[1].SetActive(true);
        HeighlightList[2].SetActive(false);
    }
}
