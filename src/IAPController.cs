/*
 * Sets up Unity IAP with a single non-consumable remove-ads product and passes purchase outcomes
 * to the GameController. Awake registers the product and starts initialization. OnInitialized
 * keeps the store controller and caches the product and its localized price. PurchaseRemoveAds
 * starts a purchase, after which ProcessPurchase or OnPurchaseFailed sets the ads-removed flag.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPController : MonoBehaviour, IStoreListener {
    private const string REMOVE_ADS = "com.dravodex.removeads";

    private IStoreController controller; 
    private IExtensionProvider extensions;

    public bool IsInitialized { get; private set; }

    private Product removeAdsProduct;

    public string RemoveAdsPrice { get; private set; }

    private GameController gc;

    public void Awake() {
        gc = GetComponent<GameController>();
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(REMOVE_ADS, ProductType.NonConsumable);
        IsInitialized = false;
        // Initialization is asynchronous. Until OnInitialized runs, controller and
        // removeAdsProduct stay null, and PurchaseRemoveAds dereferences both.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
        IsInitialized = true;
        this.controller = controller;
        this.extensions = extensions;

        Product[] products = this.controller.products.all;
        
        for(int i = 0; i < products.Length; i++) {
            switch (products[i].definition.id) {
                case REMOVE_ADS:
                    print("remove ads initialized!");
                    removeAdsProduct = products[i];
                    RemoveAdsPrice = removeAdsProduct.metadata.localizedPriceString;
                    break;
                default:
                    print("unkkonw product: " + products[i].definition.id);
                    break;
            }
        }
        
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        print("iap initialization failed!");
    }

    /// <summary>
    /// Returning Complete tells Unity IAP that the purchase has been handled and need not be
    /// delivered again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        string productID = e.purchasedProduct.definition.id;
        print("processing purchase: " + e.purchasedProduct);

        if (REMOVE_ADS.Equals(productID)) {
            print("setting ads removed!");
            gc.SetAdsRemoved(true);
        }

        return PurchaseProcessingResult.Complete;

    }

    public void PurchaseRemoveAds() {
        if (removeAdsProduct.availableToPurchase) {
            print("try to purchase remove ads");
            controller.InitiatePurchase(removeAdsProduct);
        }
    }
    
    public void OnPurchaseFailed(Product i , PurchaseFailureReason p) {
        string productID = i.definition.id;
        // Only a failure of the remove-ads product clears the flag; failures of other ids are
        // ignored.
        if (REMOVE_ADS.Equals(productID)) {
            gc.SetAdsRemoved(false);
            print("remove ads purchase failed");
        }
    }
}
