// Stand-in for Prime31's GoogleIAB (Prime31 Google IAB): a billing service that answers unpaid.
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    /// <summary>
    /// The billing calls. A purchase fails as cancelled and the inventory holds nothing, unless a test sets
    /// TestPurchasesSucceed. Results come through GoogleIABManager's events.
    /// </summary>
    public static class GoogleIAB
    {
        private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
        private static bool bound;
        private static bool testPurchasesSucceed;

        /// <summary>The store listing: the price of each product id, as the host lists it (empty: no listings).</summary>
        public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

        /// <summary>
        /// For tests only: while true, purchases go through and the inventory holds them. Setting it empties the inventory.
        /// </summary>
        public static bool TestPurchasesSucceed
        {
            get { return testPurchasesSucceed; }
            set
            {
                testPurchasesSucceed = value;
                owned.Clear();
            }
        }

        /// <summary>Binds the billing service; the manager object that raises its results is made with it.</summary>
        public static void init(string publicKey)
        {
            bound = true;
            GoogleIABManager.Attach();
        }

        /// <summary>Unbinds the billing service.</summary>
        public static void unbindService()
        {
            bound = false;
        }

        /// <summary>Reports the purchases owned and the listings of the given products.</summary>
        public static void queryInventory(string[] skus)
        {
            if (!bound)
            {
                GoogleIABManager.QueryInventoryFailed("Billing service is not bound");
                return;
            }
            List<GoogleSkuInfo> infos = skus.Where(Prices.ContainsKey).Select(s => new GoogleSkuInfo(s, Prices[s])).ToList();
            GoogleIABManager.QueryInventorySucceeded(new List<GooglePurchase>(owned), infos);
        }

        /// <summary>Buys a product: fails as cancelled (1), or as already owned (7), unless a test lets it through.</summary>
        public static void purchaseProduct(string sku)
        {
            if (owned.Any(p => p.productId == sku))
            {
                GoogleIABManager.PurchaseFailed("Item already owned: " + sku, 7);
            }
            else if (!testPurchasesSucceed)
            {
                GoogleIABManager.PurchaseFailed("User cancelled the purchase of " + sku, 1);
            }
            else
            {
                GooglePurchase purchase = new GooglePurchase(sku);
                owned.Add(purchase);
                GoogleIABManager.PurchaseSucceeded(purchase);
            }
        }

        /// <summary>Uses up an owned product so it can be bought again.</summary>
        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase = owned.Find(p => p.productId == sku);
            if (purchase == null)
            {
                GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
                return;
            }
            owned.Remove(purchase);
            GoogleIABManager.ConsumeSucceeded(purchase);
        }
    }
}
