/*
 * UI hook that opens IAPManager's restore dialog on its canvas, clearing pending purchase
 * callbacks and asking for a main-menu reload after a successful restore.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class RestorePurchaseButton : MonoBehaviour {

    public Canvas canvas;

    public void RestorePurchase()
    {
        IAPManager.Instance.RestorePurchase(canvas, true);
    }

}
