using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The free-coins offer the slot machine opens when coins run low: a rewarded video watched to its
/// end pays RewardSystem.SHOP_REWARDED_VIDEO coins. Back or the close button dismisses it.
/// </summary>
public class FreeCoins : MonoBehaviour
{
    public Text RewardText;
    public Button WatchButton;

    /// <summary>
    /// Shows the offer anew, after its object was activated.
    /// </summary>
    public void Reset()
    {
        RewardText.text = RewardSystem.SHOP_REWARDED_VIDEO.ToString();
        WatchButton.interactable = true;
        BackNavigation.Instance.RegisterEvent(OnClose);
    }

    /// <summary>
    /// The watch button: plays the video; the offer closes when it does, or at once without one.
    /// </summary>
    public void OnWatch()
    {
        GameAudio.Instance.Play(UISoundEffect.SOFT_BUTTON, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
        WatchButton.interactable = false;
        if (!AdManager.Instance.ShowRewardedVideo(OnCompleteVideo, OnClose))
        {
            OnClose();
        }
    }

    public void OnClose()
    {
        if (gameObject.activeSelf)
        {
            BackNavigation.Instance.RemoveEvent();
            gameObject.SetActive(false);
        }
    }

    private void OnCompleteVideo()
    {
        RewardSystem.Instance.AddCoins(RewardSystem.SHOP_REWARDED_VIDEO);
        CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);
        GameAudio.Instance.Play(UISoundEffect.SLOTMACHINE_GETCOINS, 0f, GameDataManager.Instance.GameData.AudioChannelUISFX);
    }
}
