using System;
using System.Collections;
using System.Collections.Generic;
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
    /// A coin pack in the shop: its price tag and its buy button.
    /// </summary>
    private const string CoinPackPrefab = "Prefabs/UI/CoinPack";

    private Text coinText;
    private GameObject shop;
    private CoinBarVisibilityState visibility = CoinBarVisibilityState.Dynamic;
    private int shownValue;

    /// <summary>
    /// Makes the bar as a child, hidden, showing the saved coins, on a canvas drawn over every scene's.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        gameObject.AddComponent<Canvas>().sortingOrder = 1;

        coinText = new GameObject("CoinBar").AddComponent<Text>();
        coinText.transform.SetParent(transform, false);

        ResetCoinValue(RewardSystem.Instance.RealCoinsCount);
        coinText.gameObject.SetActive(false);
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
    /// Opens the coin shop over the current screen, its price tags asking the store for the prices;
    /// back closes it.
    /// </summary>
    public void ShowShop()
    {
        if (shop == null)
        {
            shop = MakeShop();
        }
        shop.SetActive(true);
        BackNavigation.Instance.RegisterEvent(CloseShop);
    }

    public void CloseShop()
    {
        shop.SetActive(false);
        BackNavigation.Instance.RemoveEvent();
    }

    /// <summary>
    /// The shop page, hidden: a backdrop covering the screen and a pack (CoinPack1 the smallest) for each
    /// coin pack IAPManager sells, its price tag showing the pack's price and its button buying it.
    /// </summary>
    private GameObject MakeShop()
    {
        GameObject page = new GameObject("CoinShop");
        page.transform.SetParent(transform, false);
        page.AddComponent<Image>().rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        page.SetActive(false);
        GameObject template = Resources.Load<GameObject>(CoinPackPrefab);
        List<string> packs = IAPManager.Instance.CoinPacks;
        for (int i = 0; i < packs.Count; i++)
        {
            string productId = packs[i];
            IAPPriceTag pack = Instantiate(template, page.transform).GetComponent<IAPPriceTag>();
            pack.name = "CoinPack" + (i + 1);
            JsonUtility.FromJsonOverwrite("{\"productId\":\"" + productId + "\"}", pack);
            pack.GetComponent<Button>().onClick.AddListener(() => IAPManager.Instance.PurchaseProduct(productId));
        }
        return page;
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
