/*
 * Wraps in-app purchasing for a Unity game as a singleton component that talks to GoogleIAB on
 * Android and reports every outcome to storeListener. Callers register product ids with
 * AddProductId, then SetupStore starts billing and GetProductList queries the catalogue. Store
 * replies arrive as pipe-delimited strings through StoreResponse, or through ItamCost,
 * ProductAcquir and Nointernet. These mark matching registered items available with a price and
 * update the State bit flags that RealBuy checks before purchasing. Ids that are not registered
 * before the catalogue arrives are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppStore : MonoBehaviour
{
    /// <summary>
    /// A product entry that shows price "--" and is unavailable until the store reports it.
    /// </summary>
    public class StoreItem
    {
        public string id;
        public bool available;
        public string price;

        public StoreItem(string newid)
        {
            id = newid;
            available = false;
            price = "--";
        }
    }

    public enum Message
    {
        NOT_INITIALIZED,
        NO_ITEM,
        NO_INTERNET,
    }

    /// <summary>
    /// Bit flags combined in the state field with |=, &amp;= ~ and masking, so several can be set
    /// at once.
    /// </summary>
    public enum State
    {
        NONE = 0,
        REQUESTING_PRODUCTS = 1,
        INITIALIZING = 1 << 1,
        INITIALIZED = 1 << 2,
        NO_PRODUCTS = 1 << 3,
        NO_CONNECTION = 1 << 4,
        GETTING_LIST = 1 << 5,
    }

    /// <summary>
    /// Assigned in Awake, so the most recently awakened AppStore is the one exposed.
    /// </summary>
    public static AppStore instance
    {
        get;
        private set;
    }

    private State state;

    /// <summary>
    /// Seconds copied into initTimer when SetupStore starts Android initialization.
    /// </summary>
    private const int InitWaitTime = 30;
    private float initTimer = 0.0f;
    public bool initBlocked = false;

    /// <summary>
    /// True from RestorePurchases until any "restore" response, and passed to listeners as
    /// restoringAll.
    /// </summary>
    bool restoringProducts = false;

    // this is the key for the application. aquire from GooglePlay or AppStore
    private string Key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    /// <summary>
    /// Every registered id; availableStoreItems holds the same objects once reported, so price
    /// changes show in both, and an item reported twice appears twice there.
    /// </summary>
    private List<StoreItem> appStoreItems = new List<StoreItem>();
    public List<StoreItem> availableStoreItems = new List<StoreItem>();

    /// <summary>
    /// A no-op default, so callbacks have a target before a real listener is assigned.
    /// </summary>
    public IStoreListener storeListener = new DummyStoreListener();

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        state = State.NONE;
        restoringProducts = false;
    }

    /// <summary>
    /// Unknown ids and registered but unreported ids both yield "--".
    /// </summary>
    public string GetLocalizedPriceForItem(string itemid)
    {
        StoreItem item = GetItemById(itemid);
        if (item == null)
            return "--";
        return item.price;
    }

    public void GetProductList()
    {
        // Blocks a second query until ProductAcquir clears GETTING_LIST.
        if ((state & State.GETTING_LIST) == State.GETTING_LIST)
            return;
        
        state |= State.GETTING_LIST;
        string[] productIds = {
            "velvenia.coins",
            "velvenia.stackofcoins",
            "velvenia.bagofcoins",
            "velvenia.chestofcoins",
            "velvenia.goldcart",
            "velvenia.costume1",
            "velvenia.costume2",
            "velvenia.costume3",
            "velvenia.healthinsurance",
            "velvenia.removeads",
        };
        GoogleIAB.queryInventory(productIds);
    }

    public void SetupStore()
    {
        // Skips work while initialization is pending or done; elsewhere than Android the list is
        // cleared but state stays NONE.
        if ((state & State.INITIALIZING) != 0
            || (state & State.INITIALIZED) != 0)
            return;

        availableStoreItems.Clear();

        if (Application.platform == RuntimePlatform.Android)
        {
            GoogleIAB.init(Key);
            state |= State.INITIALIZING;
			initTimer = InitWaitTime;
        }
    }

    /// <summary>
    /// Linear search that returns the first registered item with this id.
    /// </summary>
    private StoreItem GetItemById(string itemid)
    {
        foreach (StoreItem item in appStoreItems)
        {
            if (item.id == itemid)
                return item;
        }
        return null;
    }


    public void AddProductId(string productId)
    {
        appStoreItems.Add(new StoreItem(productId));
    }

    /// <summary>
    /// Delays the purchase by 0.1 seconds; Buy runs it as a coroutine on this component.
    /// </summary>
    public IEnumerator BuyC(string itemid)
    {
        yield return new WaitForSeconds(0.1f);
        RealBuy(itemid);
    }

    public void Buy(string itemid)
    {
        StartCoroutine(BuyC(itemid));
    }
    
    public void RealBuy(string itemid)
    {
        // In the editor every buy succeeds at once as a non-restored purchase.
        if (Application.isEditor)
        {
            storeListener.PurchaseSucces(itemid, false,false);
        }
        else if ((state & State.NO_CONNECTION) == State.NO_CONNECTION)
		{
			// While NO_CONNECTION is set, a buy only re-queries the catalogue on Android and
			// reports nothing.
			if (Application.platform == RuntimePlatform.Android)
				GetProductList();
        }
        else if ((state & State.INITIALIZED) != State.INITIALIZED)
		{
			storeListener.StatusReport(Message.NOT_INITIALIZED);
		}
		else
		{
            StoreItem item = GetItemById(itemid);
            // An id counts as buyable only after the store reported it.
            if (item == null || !item.available)
            {
                storeListener.StatusReport(Message.NO_ITEM);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                GoogleIAB.purchaseProduct(itemid);
            }
        }
    }

    public void RestorePurchases()
    {
        // Set before RestoreProducts so its reports carry restoringAll as true.
        restoringProducts = true;
        RestoreProducts();
    }

    public void StoreResponse(string response)
    {
        ParseResponse(response);
    }

    void ParseResponse(string response)
    {
        // Split always returns at least one element, so every response marks the store initialized
        // and clears INITIALIZING.
        string[] parsedResponse = response.Split('|');
        if (parsedResponse.Length > 0)
        {
            state |= State.INITIALIZED;
            state &= ~State.INITIALIZING;
            if (parsedResponse[0] == "status")
            {
                if (parsedResponse[1] == "productList")
                {
                    // Entries are separated by ';' and fields by ':', with the price at index 1
                    // and the id at index 2; "x:1.99:gem" gives item "gem" price "1.99".
                    string[] items = parsedResponse[2].Split(';');
                    foreach (string item in items)
                    {
                        // Skips empty segments such as the one after a trailing ';'.
                        if (item.Length == 0)
                            continue;

                        string[] itemArray = item.Split(':');
                        StoreItem itemToSetup = null;
                        
                        foreach(StoreItem itemInList in appStoreItems)
                        {
                            if (itemInList.id == itemArray[2])
                            {
                                itemToSetup = itemInList;
                                break;
                            }
                        }

                        if (itemToSetup != null)
                        {
                            itemToSetup.available = true;
                            itemToSetup.price = itemArray[1];
                            availableStoreItems.Add(itemToSetup);
                        }
                    }

                    storeListener.ProductListAcquired(availableStoreItems);
                }
                else if (parsedResponse[1] == "no internet")
                {
                    state |= State.NO_CONNECTION;
                    storeListener.StatusReport(Message.NO_INTERNET);
                }
            }
            else if (parsedResponse[0] == "purchase")
            {
            	if (parsedResponse[1] == "fail")
                {
                    storeListener.PurchaseFailed(parsedResponse[2], parsedResponse[3]);
                }
                else if (parsedResponse[1] == "success")
                {
                    storeListener.PurchaseSucces(parsedResponse[2], false,false);
                }
                else if (parsedResponse[1] == "restored")
                {
                    storeListener.PurchaseSucces(parsedResponse[2], true,restoringProducts);
                }
            }
            else if (parsedResponse[0] == "restore")
            {
                // Cleared for any restore reply, even one whose result is neither fail nor
                // success.
                restoringProducts = false;
                if (parsedResponse[1] == "fail")
                {
                    storeListener.RestoreFinished("failed");
                }
                else if (parsedResponse[1] == "success")
                {
                    // An empty error string signals a successful restore to the listener.
                    storeListener.RestoreFinished(string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Handles one reported product the same way a productList entry is handled; ids not registered
    /// are ignored.
    /// </summary>
    public void ItamCost(string product, string price)
    {
        StoreItem itemToSetup = null;

        foreach (StoreItem itemInList in appStoreItems)
        {
            if (itemInList.id == product)
            {
                itemToSetup = itemInList;
                break;
            }
        }

        if (itemToSetup != null)
        {
            itemToSetup.available = true;
            itemToSetup.price = price;
            availableStoreItems.Add(itemToSetup);
        }
    }

    public void RestoreProducts()
    {
        // Reads purchases gathered by GoogleIABEventListener and reports only those in the
        // Purchased state, each as restored.
        List<GooglePurchase> purchase = GoogleIABEventListener.RestoreList;
        foreach (GooglePurchase data in purchase)
        {
			if (data.purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            	storeListener.PurchaseSucces(data.productId, true, restoringProducts);
        }
    }

    /// <summary>
    /// Notifies the listener first, then marks the store initialized and clears GETTING_LIST so
    /// GetProductList can run again.
    /// </summary>
    public void ProductAcquir()
    {
        storeListener.ProductListAcquired(availableStoreItems);
        state |= State.INITIALIZED;
        state &= ~State.INITIALIZING;
        state &= ~State.GETTING_LIST;
    }

    public void Nointernet()
    {
        // Nothing in this class clears NO_CONNECTION, so later RealBuy calls take the re-query
        // path.
        state |= State.NO_CONNECTION;
        storeListener.StatusReport(Message.NO_INTERNET);
    }
}

/// <summary>
/// Implements every IStoreListener callback as a no-op.
/// </summary>
public class DummyStoreListener : IStoreListener
{
    public void ErrorOccured(AppStore.Message errorKey) { }
    public void PurchaseSucces(string itemId, bool restored, bool restoringAll) { }
    public void PurchaseFailed(string itemId, string error) { }
    public void ProductListAcquired(List<AppStore.StoreItem> items) { }
    public void StatusReport(AppStore.Message status) { }
    public void RestoreFinished(string error) { }
}
