using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Sells the config's products through the store. Only a purchase that the store reports paid and
/// whose receipt the shop service accepts gives the product's resources; a subscription also
/// switches the VIP subscription on.
/// </summary>
public class BillingManager : MonoBehaviour, IStoreListener
{
    public static Action<string> BuyProductEvent;
    public static Action<string, PurchaseState> Analytics_PurchaseCompletedEvent;
    public static Action<string> VerifiedPurchaseEvent;

    public static BillingManager Instance { get; private set; }

    private IStoreController _Controller;
    // Paid purchases whose receipts wait for the shop service, by product ID.
    private readonly Dictionary<string, Product> _Validating = new Dictionary<string, Product>();

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void Initialize()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ProductConfig config in DataBase.MetagameConfig.Products)
        {
            builder.AddProduct(config.GetPlatformID(), config.IAPProductType);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        _Controller = controller;
        foreach (ProductConfig config in DataBase.MetagameConfig.Products)
        {
            Product product = controller.products.WithID(config.GetPlatformID());
            config.LocalizedPrice = product.metadata.localizedPriceString;
            config.IsoCurrencyCode = product.metadata.isoCurrencyCode;
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("Billing initialization failed: " + error);
    }

    public void BuyProduct(string productID)
    {
        ProductConfig config = DataBase.MetagameConfig.GetProductConfig(productID);
        if (BuyProductEvent != null) BuyProductEvent(config.ID);

        if (_Controller == null)
        {
            CompletePurchase(config.ID, PurchaseState.Failed);
            return;
        }
        _Controller.InitiatePurchase(config.GetPlatformID());
    }

    /// <summary>
    /// The VIP subscription ends once the store holds no receipt of a subscription product; only a
    /// purchase that the shop service accepted turns it on.
    /// </summary>
    public void RestoreSubscription()
    {
        if (_Controller == null) return;

        foreach (Product product in _Controller.products.all)
        {
            if (product.definition.type == ProductType.Subscription && product.hasReceipt) return;
        }
        Profile.SetSubscriptionVip(false);
    }

    /// <summary>
    /// The store has been paid: the receipt goes to the shop service, whose answer decides whether
    /// the product is given.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product product = e.purchasedProduct;
        ProductConfig config = DataBase.MetagameConfig.GetProductConfig(product.definition.id);

        _Validating[config.ID] = product;
        ShopServiceApiProvider shop = WebServicesManager.Instance.ShopService;
        shop.ReceiptValidationSuccessEvent -= ReceiptValidatedHandler;
        shop.ReceiptValidationSuccessEvent += ReceiptValidatedHandler;
        shop.ReceiptValidationErrorEvent -= ReceiptValidationErrorHandler;
        shop.ReceiptValidationErrorEvent += ReceiptValidationErrorHandler;

        string productType = config.IAPProductType == ProductType.Subscription ? ShopServiceApiProvider.Subscription : ShopServiceApiProvider.Purchase;
        string provider = Application.platform == RuntimePlatform.IPhonePlayer ? ShopServiceApiProvider.AppleAppStore : ShopServiceApiProvider.GooglePlayStore;
        shop.ValidateReceipt(Profile.PlayerID, config.ID, productType, provider, product.receipt);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        ProductConfig config = DataBase.MetagameConfig.GetProductConfig(product.definition.id);
        Debug.LogWarning("Purchase failed <" + config.ID + ">: " + reason);
        CompletePurchase(config.ID, PurchaseState.Failed);
    }

    private void ReceiptValidatedHandler(string productID, bool valid)
    {
        Product product;
        if (!_Validating.TryGetValue(productID, out product)) return;
        _Validating.Remove(productID);

        // A receipt that the shop service refuses gives nothing and is reported as a cheat.
        if (!valid)
        {
            Debug.LogWarning("Receipt refused <" + productID + ">");
            CompletePurchase(productID, PurchaseState.Rejected);
            return;
        }

        ProductConfig config = DataBase.MetagameConfig.GetProductConfig(productID);
        Profile.GiveGameResources(config, "purchase");
        if (config.IAPProductType == ProductType.Subscription)
        {
            Profile.SetSubscriptionVip(true);
        }
        TrackSale(config.ID);
        if (DataBase.MetagameConfig.ShopOffer.IsOneTimeShopOffer(config.ID))
        {
            Profile.Data.BoughtShopOffers.Add(config.ID);
        }
        Profile.Data.JustBought = true;
        Profile.Save();
        CompletePurchase(config.ID, PurchaseState.Purchased);
        if (AppMetricaManager.Instance != null) AppMetricaManager.Instance.ReportRevenue(product);

        Profile.UpdatePaidTotal(decimal.ToDouble(product.metadata.localizedPrice), product.metadata.isoCurrencyCode);
        if (VerifiedPurchaseEvent != null) VerifiedPurchaseEvent(productID);
    }

    private void ReceiptValidationErrorHandler(string productID, string error)
    {
        if (_Validating.Remove(productID))
        {
            Debug.LogWarning("Receipt validation failed <" + productID + ">: " + error);
        }
    }

    /// <summary>
    /// Records a bought page of the running sale; the sale ends once all its pages are bought.
    /// </summary>
    private void TrackSale(string productID)
    {
        SaleOfferConfig offer = Array.Find(DataBase.MetagameConfig.SaleOffers, o => o.ID == Profile.SaleData.SaleID);
        if (offer == null || Array.IndexOf(offer.SaleConfigIDs, productID) < 0) return;

        Profile.SaleData.TrackPurchase(offer.ID, productID);
        if (Profile.SaleData.IsMadeAllPurchases(offer))
        {
            Profile.SaleData.End();
        }
    }

    private void CompletePurchase(string productID, PurchaseState state)
    {
        if (Analytics_PurchaseCompletedEvent != null) Analytics_PurchaseCompletedEvent(productID, state);
    }
}
