/*
 * Holds one coin reward's fixed name, value and probability, and loads its preview sprite on
 * demand from a SpriteHolder resource under "UI/SlotMachine/" named after the coin.
 */
using UnityEngine;

public class CoinData {
    private string coinName;
    private int coinValue;
    private float probability;
    private Sprite coinPreview;
    private string coinPreviewPath = "UI/SlotMachine/";

    /// <summary>
    /// Values are kept exactly as given; ItemDatabase passes CoinValue to ItemData as that item's
    /// progress value.
    /// </summary>
    public CoinData(string coinName, int coinValue, float probability)
    {
        this.coinName = coinName;
        this.coinValue = coinValue;
        this.probability = probability;
    }

    public string CoinName { get { return coinName; } }
    public int CoinValue { get { return coinValue; } }
    public float Probability { get { return probability; } }
    public Sprite CoinPreview
    {
        get
        {
            // The cache test is only for null, so a failed load is tried again on the next access.
            if (coinPreview == null)
            {
                // Loaded once and cached; a missing resource leaves it null for the error log.
                SpriteHolder sh = Resources.Load<SpriteHolder>(coinPreviewPath + CoinName);
                if (sh != null)
                {
                    coinPreview = sh.sprite;
                }
            }
            if (coinPreview == null)
            {
                Debug.LogError("Coin Data: Failed to load CoinPreview Sprite: " + CoinName);
            }
            return coinPreview;
        }
    }
}
