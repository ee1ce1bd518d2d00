/*
 * Wraps Unity IAP. The first instance becomes Instance, survives scene loads and initializes
 * purchasing with every product from PriceList. BuyProduct starts a store purchase, and the store
 * later calls ProcessPurchase or OnPurchaseFailed. Both paths end by raising the static OnPurchase
 * event with a success flag and the product id. Price queries read store metadata once
 * OnInitialized has stored the controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class InAppManager : MonoBehaviour, IStoreListener, IInitializer
{
    [SerializeField] private List<ProductDefinition> Products;

    private IStoreController _controller;
    private IExtensionProvider _extensions;
    
    public static InAppManager Instance;
    public static event Action<bool, string> OnPurchase;

    private void Awake()
    {
        // A later copy leaves Instance unchanged and skips initialization.
        if (Instance != null) {
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        
        Init();
    }

    private void Initialize() {
        if (IsInitialized()) {
            return;
        }

        // This is asynchronous; the result comes back through OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, GetBuilder());
    }

    private ConfigurationBuilder GetBuilder() {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var product in PriceList.GetAllProducts()) {
            Debug.LogFormat("add to IAP {0}:{1}", product.Package, product.Type.ToString("G"));
            // Each product is registered under its Package string, which then serves as the id for
            // WithID lookups and for OnPurchase.
            builder.AddProduct(product.Package, product.Type);
        }
        
        return builder;
    }

    private bool IsInitialized() {
        // Both fields are set only in OnInitialized, so this is false before that or after a
        // failed initialization.
        return _controller != null && _extensions != null;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        // This only logs. The controller stays null, so later purchases report failure through
        // OnPurchase.
        Debug.LogErrorFormat("Iap module not initilize from reason : {0}", error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        bool validPurchase = true;
        
        // Receipts are checked locally against the Google Play and Apple key data and this app's
        // bundle identifier.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try {
            var result = validator.Validate(e.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
                        
            foreach (IPurchaseReceipt productReceipt in result) {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException ex) {
            Debug.LogException(ex);
            Debug.LogError("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase) {
            SendPaymentEvent(e.purchasedProduct.definition.id);
            ProcessOnPurchaseDone(e.purchasedProduct.definition.id);
        }
        else {
            ProcessOnPurchaseFailed(e.purchasedProduct.definition.id);
        }

        // Complete is returned for valid and invalid receipts alike, so the store treats the
        // transaction as finished either way.
        return PurchaseProcessingResult.Complete;
    }

    private void SendPaymentEvent(string package) {
        _controller.products.WithID(package);
        float firstPayment = PlayerPrefs.GetInt("FirstPaymentKey",0);
        PlayerPrefs.SetInt("FirstPaymentKey", 100);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.LogError($"OnPurchaseFailed: FAIL. Product: '{product.definition.storeSpecificId}', PurchaseFailureReason: {failureReason}");
        ProcessOnPurchaseFailed(product.definition.id);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("Iap Manager is Initialized!");
        _controller = controller;
        _extensions = extensions;

        for (int i = 0; i < _controller.products.all.Length; i++) {
            Debug.Log(_controller.products.all[i].definition.id);
        }
    }

    public float GetPriceQuantity(string productId) {
        // Returns 0 before initialization or for an unknown id; otherwise it returns the localized
        // price converted to float, so a decimal 0.99 becomes 0.99f.
        var product = IsInitialized() ? _controller.products.WithID(productId) : null;
        if (!IsInitialized() || product == null) {
            return 0;
        }

        return (float)product.metadata.localizedPrice;
    }
    
    public string GetCurrencyCode(string productId) {
        // Returns an empty string when the controller or the product is missing, the same as
        // GetPrice.
        var product = IsInitialized() ? _controller.products.WithID(productId) : null;
        if (!IsInitialized() || product == null) {
            return "";
        }

        return product.metadata.isoCurrencyCode;
    }

    public string GetPrice(string productId) {
        var product = IsInitialized() ? _controller.products.WithID(productId) : null;
        if (!IsInitialized() || product == null) {
            return "";
        }

        return product.metadata.localizedPriceString;
    }

    public void BuyProduct(string productId) {
        try {
            if(IsInitialized()) {
                Product product = _controller.products.WithID(productId);

                // Success here only starts the purchase; its outcome arrives later through
                // ProcessPurchase or OnPurchaseFailed.
                if (product != null && product.availableToPurchase) {
                    Debug.LogFormat("start purchasing product : {0}", product.definition.id);
                    _controller.InitiatePurchase(product);
                }
                else {
                    Debug.LogError("Buy product {0} fail, product not found or not afialible to purchase");
                    ProcessOnPurchaseFailed(productId);
                }
            }
            else {
                Debug.LogErrorFormat("Buy product {0} fail, module not initialized", productId);
                ProcessOnPurchaseFailed(productId);
            }
        }
        catch (Exception e) {
            Debug.LogErrorFormat("Buy Product {0} FAIL. Exception); during purchase. " + e, productId);
            ProcessOnPurchaseFailed(productId);
            // Listeners hear about the failure before the exception is rethrown to the caller.
            throw;
        }
    }

    private void ProcessOnPurchaseDone(string productId = null) {
        // With no subscribers, the result is dropped.
        if (OnPurchase != null) {
            OnPurchase.Invoke(true, productId);
        }
    }

    private void ProcessOnPurchaseFailed(string productId = null) {
        if (OnPurchase != null) {
            OnPurchase.Invoke(false, productId);
        }
    }
    
    public void Init() {
        Initialize();
    }
}
