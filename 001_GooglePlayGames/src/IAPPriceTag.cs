/*
 * Shows one product's store price in a Text label. UpdatePrice is subscribed to IAPManager on
 * enable and unsubscribed on disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Galretix.Framework.Util;

public class IAPPriceTag : MonoBehaviour
{

    [SerializeField]
    private Text priceLabel;

    [SerializeField]
    private string productId;

    private bool isApplicationQuiting;

    private void OnEnable()
    {
        priceLabel.text = string.Empty;
        IAPManager.Instance.RegisterForPriceUpdate(productId, UpdatePrice);
    }

    private void OnDisable()
    {
        if (isApplicationQuiting)
        {
            return;
        }
        IAPManager.Instance.DeRegisterForPriceUpdate(productId, UpdatePrice);
    }

    private void OnApplicationQuit()
    {
        // OnApplicationQuit runs before objects are disabled at shutdown, so this flag makes
        // OnDisable skip the IAPManager call during quit.
        isApplicationQuiting = true;
    }

    private void UpdatePrice(string price)
    {
        priceLabel.text = price;
    }

}
