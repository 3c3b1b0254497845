/*
 * Sets up Unity IAP with nine products and turns completed purchases into saved rewards. Start
 * shows the restore button only on iOS and macOS players and begins initialization, and
 * OnInitialized stores the controller and extensions in static fields that gate BuyProductID and
 * RestorePurchase. ProcessPurchase adds gold or sets bonus and event flags in SecurityPlayerPrefs,
 * saves, and refreshes the lobby. The bonus panel reads apExp and apIron, and the event shop reads
 * the eventgold keys.
 */
using System;
using UnityEngine;

using UnityEngine.Purchasing;

public class InAppPurchaser : MonoBehaviour, IStoreListener
{
    public GameObject RestoreBtn;
    void Start()
    {

        // Restore is offered only on Apple players, matching the platform check in
        // RestorePurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            RestoreBtn.SetActive(true);
        }
        else
        {
            RestoreBtn.SetActive(false);
        }
        InitializePurchasing();
    }

    /// <summary>
    /// These are static, so the store connection outlives this component, and a later instance
    /// skips re-initializing once they are set.
    /// </summary>
    private static IStoreController storeController;
    private static IExtensionProvider extensionProvider;

    /// <summary>
    /// Each ID is registered under the same name for the App Store and Google Play, and
    /// ProcessPurchase switches on these same strings, so renaming one means changing both.
    /// </summary>
    public const string productId1 = "gold1";
    public const string productId2 = "gold2";
    public const string productId3 = "gold3";
    public const string productId4 = "gold4";
    public const string productId5 = "gold5";

    /// <summary>
    /// exp1 and iron1 are registered below as non-consumable one-time unlocks; every other product
    /// is consumable and can be bought again.
    /// </summary>
    public const string productId6 = "exp1";
    public const string productId7 = "iron1";

    public const string productId8 = "eventgold1";
    public const string productId9 = "eventgold2";

    private bool IsInitialized()
    {
        return storeController != null && extensionProvider != null;
    }

    public void InitializePurchasing()
    {

        // Returning early once both fields are set keeps repeated calls from registering the
        // products again.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(productId1, ProductType.Consumable, new IDs { 
            { productId1, AppleAppStore.Name },
            { productId1, GooglePlay.Name }
        });

        builder.AddProduct(productId2, ProductType.Consumable, new IDs {
            { productId2, AppleAppStore.Name },
            { productId2, GooglePlay.Name }
        });

        builder.AddProduct(productId3, ProductType.Consumable, new IDs {
            { productId3, AppleAppStore.Name },
            { productId3, GooglePlay.Name }
        });             
        
        builder.AddProduct(productId4, ProductType.Consumable, new IDs {
            { productId4, AppleAppStore.Name },
            { productId4, GooglePlay.Name }
        });        
        builder.AddProduct(productId5, ProductType.Consumable, new IDs {
            { productId5, AppleAppStore.Name },
            { productId5, GooglePlay.Name }
        });

        builder.AddProduct(productId6, ProductType.NonConsumable, new IDs {
            {productId6, AppleAppStore.Name },
            { productId6, GooglePlay.Name }
        } );
        builder.AddProduct(productId7, ProductType.NonConsumable, new IDs {
            {productId7, AppleAppStore.Name },
            { productId7, GooglePlay.Name }
        });      
        
        
        builder.AddProduct(productId8, ProductType.Consumable, new IDs {
            { productId8, AppleAppStore.Name },
            { productId8, GooglePlay.Name }
        });      
        
       builder.AddProduct(productId9, ProductType.Consumable, new IDs {
            { productId9, AppleAppStore.Name },
            { productId9, GooglePlay.Name }
        });


        // Initialization is asynchronous: the result arrives later in OnInitialized or
        // OnInitializeFailed, and any purchase attempted before then is refused with a log line.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Starts an asynchronous purchase; the reward is granted only when the store calls
    /// ProcessPurchase, not here. Unknown or unavailable IDs and exceptions are only logged.
    /// </summary>
    public void BuyProductID(string productId)
    {
        try
        {
            if (IsInitialized())
            {

                Product product = storeController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Apple restores go through IAppleExtensions. The callback only reports whether the
            // restore request succeeded, and restored items are delivered through ProcessPurchase.
            var apple = extensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");

        storeController = sc;
        extensionProvider = ep;
    }

    /// <summary>
    /// Nothing retries here, so the fields stay null and every later buy or restore call logs a
    /// failure.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        // The gold packs add 100, 220, 360, 620 and 1270. eventgold1 adds 4500 and eventgold2 adds
        // 300, and each also stores 1 under its own ID so the event shop can tell it was bought.
        // An ID outside the switch grants nothing but is still saved and completed.
        switch (args.purchasedProduct.definition.id)
        {
            case productId1:
                int c1 = SecurityPlayerPrefs.GetInt("Gold", 0);
                SecurityPlayerPrefs.SetInt("Gold", c1+100);
                LobbyManager.current.RefreshUI();
                break;
            case productId2:
                int c2 = SecurityPlayerPrefs.GetInt("Gold", 0);
                SecurityPlayerPrefs.SetInt("Gold", c2 + 220);
                LobbyManager.current.RefreshUI();
                break;
            case productId3:
                int c3 = SecurityPlayerPrefs.GetInt("Gold", 0);
                SecurityPlayerPrefs.SetInt("Gold", c3 + 360);
                LobbyManager.current.RefreshUI();
                break;
            case productId4:
                int c4 = SecurityPlayerPrefs.GetInt("Gold", 0);
                SecurityPlayerPrefs.SetInt("Gold", c4 + 620);
                LobbyManager.current.RefreshUI();
                break;
            case productId5:
                int c5 = SecurityPlayerPrefs.GetInt("Gold", 0);
                SecurityPlayerPrefs.SetInt("Gold", c5 + 1270);
                LobbyManager.current.RefreshUI();
                break;
            // These flags are saved without a lobby refresh; the bonus panel reads them the next
            // time it is enabled.
            case productId6:
                SecurityPlayerPrefs.SetInt("apExp", 1);
                break;
            case productId7:
                SecurityPlayerPrefs.SetInt("apIron", 1);
                break;
            case productId8:
                int c6 = SecurityPlayerPrefs.GetInt("Gold", 0);
                SecurityPlayerPrefs.SetInt("Gold", c6 +4500);
                SecurityPlayerPrefs.SetInt(productId8, 1);
                LobbyManager.current.RefreshUI();
                break;
            case productId9:
                int c7 = SecurityPlayerPrefs.GetInt("Gold", 0);
                SecurityPlayerPrefs.SetInt("Gold", c7 + 300);
                SecurityPlayerPrefs.SetInt(productId9,1);
                LobbyManager.current.RefreshUI();
                break;
        }
        // Saving comes before returning Complete because Complete tells the store the purchase is
        // finished and will not be delivered again.
        SecurityPlayerPrefs.Save();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {

        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }    
}
