// Stand-in for Prime31's GoogleIABManager (Prime31 Google IAB): the billing events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Raises the billing results of GoogleIAB's calls, at once (on the device they arrive a frame later), from the
    /// object GoogleIAB.init makes.
    /// </summary>
    public class GoogleIABManager : MonoBehaviour
    {
        /// <summary>The inventory: the purchases owned and the listings of the products asked for.</summary>
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        /// <summary>The inventory could not be read.</summary>
        public static event Action<string> queryInventoryFailedEvent;
        /// <summary>A purchase went through.</summary>
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        /// <summary>A purchase failed: message and billing response (1 cancelled, 7 already owned).</summary>
        public static event Action<string, int> purchaseFailedEvent;
        /// <summary>A purchase was consumed.</summary>
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        /// <summary>A consume failed.</summary>
        public static event Action<string> consumePurchaseFailedEvent;

        private static GoogleIABManager instance;

        /// <summary>Makes the manager object (kept over scene loads) unless it is there.</summary>
        internal static void Attach()
        {
            if (instance == null)
            {
                instance = new GameObject("GoogleIABManager").AddComponent<GoogleIABManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
        }

        /// <summary>
        /// The object goes only with the app (in tests, Engine.Reset): its listeners go with it.
        /// </summary>
        private void OnDestroy()
        {
            queryInventorySucceededEvent = null;
            queryInventoryFailedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
        }

        internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) => queryInventorySucceededEvent?.Invoke(purchases, skus);
        internal static void QueryInventoryFailed(string message) => queryInventoryFailedEvent?.Invoke(message);
        internal static void PurchaseSucceeded(GooglePurchase purchase) => purchaseSucceededEvent?.Invoke(purchase);
        internal static void PurchaseFailed(string message, int response) => purchaseFailedEvent?.Invoke(message, response);
        internal static void ConsumeSucceeded(GooglePurchase purchase) => consumePurchaseSucceededEvent?.Invoke(purchase);
        internal static void ConsumeFailed(string message) => consumePurchaseFailedEvent?.Invoke(message);
    }
}
