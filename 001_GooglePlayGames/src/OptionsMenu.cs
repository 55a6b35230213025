/*
 * Binds two toggle panels to the saved music and sound-effect flags. A toggle change writes its
 * flag to the game config and saves it, then re-reads both flags into the toggles and reapplies
 * the config through the game framework. Awake subscribes to both panels and does the same read,
 * so the toggles start out matching the saved state.
 */
using Galretix.Framework.Util;
using UnityEngine;

public abstract class OptionsMenu : MonoBehaviour 
{
    [SerializeField]
    private TogglePanel musicControl;

    [SerializeField]
    private TogglePanel sfxControl;

    protected void Awake()
    {
        musicControl.OnStateChange += OnMusicStateChange;
        sfxControl.OnStateChange += OnSFXStateChange;

        InvalidateStates();
    }

    private void InvalidateStates()
    {
        musicControl.State = Singleton<GameDataManager>.Instance.GameConfig.BGMOn;

        sfxControl.State = Singleton<GameDataManager>.Instance.GameConfig.SFXOn;

        Singleton<GameFramework>.Instance.ApplyGameConfig();
    }

    private void OnMusicStateChange(bool state)
    {
        Singleton<GameDataManager>.Instance.GameConfig.BGMOn = state;
        // Saved before InvalidateStates reapplies the config, so the stored and applied settings
        // agree.
        Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_CONFIG);

        InvalidateStates();
    }

    private void OnSFXStateChange(bool state)
    {
        Singleton<GameDataManager>.Instance.GameConfig.SFXOn = state;
        Singleton<GameDataManager>.Instance.Save(GameDataType.GAME_CONFIG);

        InvalidateStates();
    }
}
