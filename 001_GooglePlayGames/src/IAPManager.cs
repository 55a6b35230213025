/*
 * Runs in-app purchases through the GoogleIAB plugin. Init binds with the key and subscribes its
 * handlers to the GoogleIABManager events, and an inventory query fetches prices and owned items.
 * provisionTable maps store product ids to rewards. Consumable coin packs are consumed first and
 * granted on the consume-succeeded event, while the non-consumable item is granted directly and
 * can report to a per-product callback. Prices flow from the query into catalogue and on to
 * registered listeners. A restore mode, entered through a confirm dialog, re-grants owned
 * non-consumables and reports how many in a message box.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using Galretix.Framework.Util;
using Galretix;

public class IAPManager : Singleton<IAPManager>
{
    /// <summary>
    /// Seconds Update waits before retrying a failed inventory query.
    /// </summary>
    private const float FAILED_QUERY_INVENTORY_INTERVAL = 10;

    /// <summary>
    /// id is the reward kind, either "coins" or an "iap_" item id. quantity is a coin amount, or
    /// for items an ItemType value (0 in the table).
    /// </summary>
    private class ProvisionData
    {
        public readonly string id;
        public readonly int quantity;
        public readonly bool consumable;

        public ProvisionData(string id, int quantity, bool consumable)
        {
            this.id = id;
            this.quantity = quantity;
            this.consumable = consumable;
        }
    }

    private class ProductData
    {
        public string FormattedPrice;
    }

    /// <summary>
    /// Keyed by store product id; its keys are also the id list sent with every inventory query.
    /// </summary>
    private Dictionary<string, ProvisionData> provisionTable;

    private Dictionary<string, ProductData> catalogue;

    /// <summary>
    /// Listener delegates per product id. They stay registered and are called again after every
    /// successful inventory query.
    /// </summary>
    private Dictionary<string, System.Action<string>> pendingPriceQueries;

    /// <summary>
    /// One-shot callbacks for non-consumable purchases, removed once they fire.
    /// </summary>
    private Dictionary<string, System.Action<string,ItemType,bool>> purchaseCallback;

    private bool isInventoryQueriedSuccessfully;

    /// <summary>
    /// Starts at 0, so the first Update queries at once. Sending a query pushes it to
    /// float.MaxValue, and only a failed query brings it back to now plus the interval.
    /// </summary>
    private float nextInventoryQueryTime;

    private bool isInitialised;

    private bool isVerbose;

    #region Purchased Item Restoration
    /// <summary>
    /// isPurchaseRestore makes the next successful query grant owned non-consumables and count them
    /// in purchaseRestoreCount. restorePurchaseCanvas hosts the result boxes, needScreenRefresh
    /// triggers a main-menu reload afterwards, and showPurchasedEffect is passed on to purchase
    /// callbacks.
    /// </summary>
    private bool isPurchaseRestore;
    private int purchaseRestoreCount;
    private Canvas restorePurchaseCanvas;
    private bool needScreenRefresh;
    private bool showPurchasedEffect;
    private int needRestoredCount;
    #endregion

    string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    #region Unity Core flow
    private void Awake()
    {
        base.Awake();

        catalogue = new Dictionary<string, ProductData>();
        pendingPriceQueries = new Dictionary<string, System.Action<string>>();
        purchaseCallback = new Dictionary<string, System.Action<string,ItemType,bool>>();
        provisionTable = new Dictionary<string, ProvisionData>
        {
            {"rollspike.coin6", new ProvisionData("coins", 11000, true)},
            {"rollspike.coin7", new ProvisionData("coins", 36000, true)},
            {"rollspike.coin8", new ProvisionData("coins", 130000, true)},
            {"rollspike.coin9", new ProvisionData("coins", 368000, true)},
            {"rollspike.coin10", new ProvisionData("coins", 1288000, true)},
            {"rollspike.st1", new ProvisionData("iap_ST1", 0, false)},
        };

        Init();
    }

    private void ProvisionItem(string id, int quantity) 
    {
        // Coins go through AddCoins, which clamps the total, and the UI is then set from the
        // stored count. The cloud push is skipped after a voluntary sign-out.
        if (id == "coins")
        {
            RewardSystem.Instance.AddCoins(quantity);
            CoinUISystem.Instance.SetCoinValue(RewardSystem.Instance.RealCoinsCount);
            if (!GoogleLoginManager.Instance.WasVoluntarySignOut)
            {
                CloudSaveManager.Instance.PushToRemote(false);
            }
        } 
        else if (id.Contains("iap"))
        {
            //iap only provision the new player during the iap flow
            string itemID = GetItemID(id);

            // Trace for rollspike.st1: reward id "iap_ST1" gives item id "ST1", and quantity 0 is
            // cast to ItemType. A temporary object carries a DatabaseManager and an UnlockSystem
            // just for this unlock. Afterwards the database is cleared and both are destroyed.
            GameObject iapDataHolder = new GameObject("IAPDataHolder");
            DatabaseManager databaseManager = iapDataHolder.AddComponent<DatabaseManager>();
            databaseManager.LoadDatabase(DatabaseType.ItemDatabase);

            UnlockSystem unlockSystem = iapDataHolder.AddComponent<UnlockSystem>();
            unlockSystem.Init(databaseManager.ItemDatabase);

            unlockSystem.UnlockItem((ItemType)quantity, itemID);

            Destroy(unlockSystem);

            databaseManager.ClearDatabase(DatabaseType.ItemDatabase);
            GameObject.Destroy(iapDataHolder);

            if (!GoogleLoginManager.Instance.WasVoluntarySignOut)
            {
                CloudSaveManager.Instance.PushToRemote(false);
            }
        }
    }

    private void HandlePurchaseCallback(string productID,ProvisionData rewardData)
    {
        // Invoked at most once: the entry is removed whether or not a delegate was set.
        if (purchaseCallback.ContainsKey(productID))
        {
            if(purchaseCallback[productID] != null)
            {
                purchaseCallback[productID](GetItemID(rewardData.id), (ItemType)rewardData.quantity,showPurchasedEffect);
            }

            purchaseCallback.Remove(productID);
        }
    }

    /// <summary>
    /// Shared grant path. Consumables reach it through the consume event, and non-consumables
    /// directly from purchase success or restore, so statistics are logged for both. Product ids
    /// missing from provisionTable are logged but grant nothing.
    /// </summary>
    private void HandleconsumePurchaseSucceededEvent(GooglePurchase obj)
    {
        Log("Consume succeeded for " + obj.productId,true);
        StatisticsManager.Instance.LogIAPPurchaseEvent(obj.productId);
        if (provisionTable.ContainsKey(obj.productId))
        {
            ProvisionData data = provisionTable[obj.productId];
            ProvisionItem(data.id, data.quantity);
            HandlePurchaseCallback(obj.productId,data);
        }
        
    }

    private void HandleconsumePurchaseFailedEvent(string obj)
    {
        Log("Consume failed: " + obj, true);
    }

    private void HandlepurchaseFailedEvent(string arg1, int arg2)
    {
        Log("Purchase failed: " + arg1 + " - " + arg2,true);
        // error 7: item already been owned
        if (System.Convert.ToInt32(arg2) == 7)
        {
            // Restore runs without clearing purchaseCallback, so the pending callback still fires
            // for the re-granted item, with the purchase effect turned off.
            showPurchasedEffect = false;
            RestorePurchase(restorePurchaseCanvas, false);
        }
    }

    private void HandlepurchaseSucceededEvent(GooglePurchase obj)
    {
        Log("Purchase succeeded for " + obj.productId,true);
        // Non-consumables are granted now. Anything else is consumed first and granted when the
        // consume succeeds.
        if (provisionTable.ContainsKey(obj.productId) && !provisionTable[obj.productId].consumable)
        {
            HandleconsumePurchaseSucceededEvent(obj);
        }
        else
        {
            GoogleIAB.consumeProduct(obj.productId);
        }
    }

    private void HandlequeryInventoryFailedEvent(string obj)
    {
        Log("Query inventory failed!",true);
        // Schedules the Update retry; a pending restore is reported as failed.
        nextInventoryQueryTime = Time.realtimeSinceStartup + FAILED_QUERY_INVENTORY_INTERVAL;

        if (isPurchaseRestore)
        {
            RestorePurchaseFailed();
        }
    }

    private void HandlequeryInventorySucceededEvent(List<GooglePurchase> googlePurchases, List<GoogleSkuInfo> infos)
    {
        Log("Query inventory successful!",true);

        // After a success nextInventoryQueryTime stays at MaxValue, so later queries come only
        // from resume, purchases or restore.
        isInventoryQueriedSuccessfully = true;

        foreach (GoogleSkuInfo info in infos)
        {
            Log(info.ToString());
            if (!catalogue.ContainsKey(info.productId))
            {
                catalogue[info.productId] = new ProductData();
            }

            // Prices are stored as the store's already formatted strings, then pushed to
            // listeners.
            catalogue[info.productId].FormattedPrice = info.price;
        }

        DispatchPendingPriceQueries();

        if (googlePurchases.Count > 0)
        {
            foreach (GooglePurchase purchase in googlePurchases)
            {
                Log(purchase.ToString());
                // Owned consumables are consumed here, which grants them through the consume
                // event, e.g. a coin pack bought but not consumed earlier. Owned non-consumables
                // are granted only in restore mode.
                if (provisionTable[purchase.productId].consumable)
                {
                    GoogleIAB.consumeProduct(purchase.productId);
                }
                else
                {
                    if (isPurchaseRestore)
                    {
                        HandleconsumePurchaseSucceededEvent(purchase);
                        purchaseRestoreCount++;
                    }
                }
            }
        }

        if (isPurchaseRestore)
        {
            RestorePurchaseSucced();
        }
    }
    #endregion

    private void QueryInventory()
    {
        if(isInitialised)
        {
            Init();
        }

        // Offline it returns without touching nextInventoryQueryTime, so while the query is due
        // Update retries every frame until the network is reachable.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        GoogleIAB.queryInventory(provisionTable.Keys.ToArray<string>());
        nextInventoryQueryTime = float.MaxValue;
    }

    private void DispatchPendingPriceQueries()
    {
        foreach (string productId in pendingPriceQueries.Keys)
        {
            if (pendingPriceQueries[productId] != null)
            {
                // Products missing from the store response get an empty string.
                pendingPriceQueries[productId](catalogue.ContainsKey(productId) ? catalogue[productId].FormattedPrice : string.Empty);
            }
        }
    }

    #region Runtime Polling & Event Handling
    private void Update()
    {
        if (Time.realtimeSinceStartup >= nextInventoryQueryTime)
        {
            QueryInventory();
        }
    }

    private void OnApplicationPause(bool state)
    {
        // Resuming (state false) re-queries, refreshing prices and consuming any owned
        // consumables.
        if (!state)
        {
            QueryInventory();
        }
    }

    private void OnApplicationQuit()
    {
        GoogleIAB.unbindService();
    }
    #endregion

    private void Log(string message, bool isCore = false)
    {
        if (!isCore && !isVerbose)
            return;
        Debug.Log("[IAPManager] " + message);
    }

    private string GetItemID(string rewardID)
    {
        if(rewardID.Contains("iap"))
        {
            // E.g. "iap_ST1" gives "ST1", while "coins" is returned unchanged. Contains matches
            // "iap" anywhere in the id, and the second "_" segment is taken.
            return rewardID.Split('_')[1];
        }

        return rewardID;
    }

    #region Restore purchase related function
    private void RestorePurchaseSucced()
    {
        if(restorePurchaseCanvas != null)
        {
            // A nonzero count offers the main-menu refresh on OK; zero only closes the box.
            if(purchaseRestoreCount > 0)
            {
                MessageBox.ShowMessageOk(restorePurchaseCanvas,
                 "Successfully Restored",
                 "Purchased team is succesfully restored.",
                 RefreshMainMenu);
            }else
            {
                MessageBox.ShowMessageOk(restorePurchaseCanvas,
                 "Oops!",
                 "There is no purchased team to be restored.",
                 CloseMessageBox);
            }
        }else
        {
            Debug.LogWarning("IAPManager: No canvas assign to show Message Box");
        }

        ResetRestorePurchaseStat();
    }

    private void RestorePurchaseFailed()
    {
        if (restorePurchaseCanvas != null)
        {
            MessageBox.ShowMessageOk(restorePurchaseCanvas,
             "Warning",
             "Could not restore purchased team at the moment. Please try again later.",
            CloseMessageBox);
        }
        else
        {
            Debug.LogWarning("IAPManager: No canvas assign to show Message Box");
        }

        ResetRestorePurchaseStat();
    }

    private void ResetRestorePurchaseStat()
    {
        isPurchaseRestore = false;
        purchaseRestoreCount = 0;
        needRestoredCount = 0;
    }

    private void RefreshMainMenu(MessageEvent messageEvent)
    {
        MessageBox.Close(messageEvent);

        // Set only when the restore began with clearPurchaseCallback true, as it does from the
        // restore button.
        if(needScreenRefresh)
        {
            GameDataManager.Instance.GameData.CurrentMenuPage = MenuPage.MAIN;
            LoadingManager.Instance.LoadLevel("MainMenu");
        }

        needScreenRefresh = false;
    }

    private void CloseMessageBox(MessageEvent messageEvent)
    {
        MessageBox.Close(messageEvent);
    }

    #endregion

    /// <summary>
    /// The coin packs on sale (the consumable products), in the order listed.
    /// </summary>
    public List<string> CoinPacks
    {
        get { return provisionTable.Keys.Where(id => provisionTable[id].consumable).ToList(); }
    }

    public void RegisterForPriceUpdate(string productId, System.Action<string> callback)
    {
        // Removing before adding keeps one subscription per delegate, so re-enabling a price tag
        // does not double its calls. If prices are already known, the new listener is called once
        // right away.
        if (!pendingPriceQueries.ContainsKey(productId))
        {
            pendingPriceQueries[productId] = null;
        }
        pendingPriceQueries[productId] -= callback;
        pendingPriceQueries[productId] += callback;

        if (isInventoryQueriedSuccessfully)
        {
            callback(catalogue.ContainsKey(productId) ? catalogue[productId].FormattedPrice : string.Empty);
        }
    }

    public void DeRegisterForPriceUpdate(string productId, System.Action<string> callback)
    {
        if (!pendingPriceQueries.ContainsKey(productId))
        {
            //nvm, not registered
            return;
        }
        // The key stays even if its delegate becomes null; dispatch skips null entries.
        pendingPriceQueries[productId] -= callback;
    }

    public void PurchaseProduct(string productId)
    {
        PurchaseProduct(productId, null, null);
    }

    public void PurchaseProduct(string productId, System.Action<string,ItemType,bool> callBack,Canvas canvas)
    {
        // Offline purchases are dropped without notifying the caller.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        restorePurchaseCanvas = canvas;

        if(callBack != null)
        {
            //For IAP team, prevent consumable item to access IAPCallBack
            if(provisionTable[productId].consumable)
            {
                Debug.LogWarning("IAPManager: Only non consumable item can support for callback");
            }else
            {
                // A new callback replaces any earlier one for the same product.
                if (!purchaseCallback.ContainsKey(productId))
                {
                    purchaseCallback[productId] = null;
                }
                purchaseCallback[productId] = callBack;

                showPurchasedEffect = true;
            }
        }

        if (isInitialised)
        {
            Init();
        }

        // If prices are not yet known, this call only starts the query and no purchase is made;
        // the caller has to buy again.
        if (!isInventoryQueriedSuccessfully)
        {
            QueryInventory();
            return;
        }

        // Leaves restore mode, so a pending restore does not treat the next inventory result as
        // its own.
        ResetRestorePurchaseStat();
        GoogleIAB.purchaseProduct(productId);
    }

    public void Init()
    {
        if(isInitialised)
        {
            return;
        }

        // Handlers are subscribed only once, guarded by isInitialised, so no event is delivered
        // twice.
        GoogleIAB.init(publicKey);

        GoogleIABManager.queryInventorySucceededEvent += HandlequeryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += HandlequeryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += HandlepurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += HandlepurchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += HandleconsumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += HandleconsumePurchaseFailedEvent;

        isInitialised = true;
    }

    public void RestorePurchase(Canvas canvas,bool clearPurchaseCallback)
    {
        restorePurchaseCanvas = canvas;
        // clearPurchaseCallback also decides whether a successful restore reloads the main menu.
        needScreenRefresh = clearPurchaseCallback;
        if(clearPurchaseCallback)
        {
            purchaseCallback.Clear();
        }

        MessageBox.ShowMessageYesNo(canvas,
            "Purchased Team",
            "Would you like to restore your purchased team?",
            RestorePurchaseProceed,
            CloseMessageBox);
    }

    private void RestorePurchaseProceed(MessageEvent messageEvent)
    {
        if (isInitialised)
        {
            Init();
        }

        ResetRestorePurchaseStat();

        // Restore mode is set before the offline check so that RestorePurchaseFailed reports it.
        // Success or failure then arrives through the query events.
        isPurchaseRestore = true;

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            RestorePurchaseFailed();
            return;
        }

        GoogleIAB.queryInventory(provisionTable.Keys.ToArray<string>());
    }
}
