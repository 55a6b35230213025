using System;
using System.Collections;
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin bar shown over every scene, and the coin shop. A static bar stays on screen; a dynamic
/// one shows only while its value changes.
/// </summary>
public class CoinUISystem : Singleton<CoinUISystem>
{
    private const int CountSteps = 5;
    private const float StepTime = 0.1f;
    private const float DynamicHideDelay = 1.5f;

    /// <summary>
    /// The coin packs IAPManager sells, smallest first.
    /// </summary>
    private static readonly string[] CoinPacks = { "rollspike.coin6", "rollspike.coin7", "rollspike.coin8", "rollspike.coin9", "rollspike.coin10" };

    private Text coinText;
    private Text shopText;
    private CoinBarVisibilityState visibility = CoinBarVisibilityState.Dynamic;
    private int shownValue;

    /// <summary>
    /// Makes the bar and the shop page as children, both hidden, the bar showing the saved coins.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        coinText = new GameObject("CoinBar").AddComponent<Text>();
        coinText.transform.SetParent(transform, false);
        shopText = new GameObject("CoinShop").AddComponent<Text>();
        shopText.transform.SetParent(transform, false);

        ResetCoinValue(RewardSystem.Instance.RealCoinsCount);
        coinText.gameObject.SetActive(false);
        shopText.gameObject.SetActive(false);
    }

    public void SetCoinBarVisibility(CoinBarVisibilityState state)
    {
        visibility = state;
        coinText.gameObject.SetActive(state == CoinBarVisibilityState.Static);
    }

    /// <summary>
    /// Counts the bar to value, then calls onComplete. A newer value replaces a running count.
    /// </summary>
    public void SetCoinValue(int value, Action onComplete = null)
    {
        GameAudio.Instance.Play(value >= shownValue ? UISoundEffect.COINBAR_ADD : UISoundEffect.COINBAR_DEDUCT);
        StopAllCoroutines();
        StartCoroutine(CountTo(value, onComplete));
    }

    /// <summary>
    /// Shows value at once, e.g. after a saved game replaced the coins.
    /// </summary>
    public void ResetCoinValue(int value)
    {
        StopAllCoroutines();
        Show(value);
    }

    /// <summary>
    /// Opens the coin shop over the current screen; back closes it.
    /// </summary>
    public void ShowShop()
    {
        shopText.gameObject.SetActive(true);
        shopText.text = "Coin packs: " + string.Join(", ", CoinPacks);
        BackNavigation.Instance.RegisterEvent(CloseShop);
    }

    /// <summary>
    /// Buys the shop's coin pack at index (0 is the smallest) through the store.
    /// </summary>
    public void BuyCoinPack(int index)
    {
        IAPManager.Instance.PurchaseProduct(CoinPacks[index]);
    }

    public void CloseShop()
    {
        shopText.gameObject.SetActive(false);
        BackNavigation.Instance.RemoveEvent();
    }

    private IEnumerator CountTo(int value, Action onComplete)
    {
        coinText.gameObject.SetActive(true);

        int from = shownValue;
        for (int i = 1; i <= CountSteps && shownValue != value; i++)
        {
            yield return new WaitForSeconds(StepTime);
            Show(from + (value - from) * i / CountSteps);
        }

        if (onComplete != null)
        {
            onComplete();
        }

        if (visibility == CoinBarVisibilityState.Dynamic)
        {
            yield return new WaitForSeconds(DynamicHideDelay);
            coinText.gameObject.SetActive(false);
        }
    }

    private void Show(int value)
    {
        shownValue = value;
        coinText.text = string.Format("{0:n0}", value);
    }
}
