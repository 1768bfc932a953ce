// Stand-in for Stan's Assets Ultimate Mobile / Android Native billing (UM_InAppPurchaseManager, AndroidInAppPurchaseManager): only the members the game calls.
// There is no store: connecting fails, nothing is owned, and every purchase fails (BILLING_UNAVAILABLE), unless a test
// calls UM_InAppPurchaseManager.TestApproveNextPurchase(sku): the next purchase of that SKU then succeeds and the SKU is owned until consumed.
using System;
using System.Collections.Generic;

public enum UM_InAppType { Consumable }

public class UM_InAppProduct
{
    public string id, AndroidId, IOSId, AmazonId, DisplayName, Description, Title, LocalizedPrice, CurrencyCode;
    public long PriceAmountMicros;
    public int PriceTier;
    public UM_InAppType Type;
    public bool IsPurchased => UM_InAppPurchaseManager.Owned.Contains(id);
}

public class GooglePurchaseTemplate
{
    public string SKU, OrderId, OriginalJson, Signature;
}

public class UM_PurchaseResult
{
    public bool isSuccess;
    public int ResponceCode;
    public UM_InAppProduct product;
    public GooglePurchaseTemplate Google_PurchaseInfo;
}

public class UM_BillingConnectionResult
{
    public bool isSuccess;
}

public class BillingResult
{
    public bool IsSuccess;
    public GooglePurchaseTemplate Purchase;
}

public static class AndroidInAppPurchaseManager
{
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;

    internal static void RaisePurchased(BillingResult r) => ActionProductPurchased?.Invoke(r);
    internal static void RaiseConsumed(BillingResult r) => ActionProductConsumed?.Invoke(r);
}

public class UM_InAppClient
{
    const int BillingUnavailable = 3;
    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;
    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = false;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult { isSuccess = false });
    }

    public void Purchase(string productId)
    {
        bool ok = UM_InAppPurchaseManager.Approved.Remove(productId);
        var info = new GooglePurchaseTemplate { SKU = productId };
        if (ok)
        {
            UM_InAppPurchaseManager.Owned.Add(productId);
            info.OrderId = "TEST." + Guid.NewGuid().ToString("N");
            info.OriginalJson = MiniJsonCodec.Serialize(new Dictionary<string, object> { { "orderId", info.OrderId }, { "productId", productId } });
            // A Google Play purchase carries a store signature over OriginalJson; an approved
            // purchase here instead gets a random TEST. order id and an empty signature.
            info.Signature = string.Empty;
        }
        AndroidInAppPurchaseManager.RaisePurchased(new BillingResult { IsSuccess = ok, Purchase = info });
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult
        {
            isSuccess = ok, ResponceCode = ok ? 0 : BillingUnavailable, Google_PurchaseInfo = info,
            product = UM_InAppPurchaseManager.GetProductById(productId) ?? new UM_InAppProduct { id = productId }
        });
    }

    public bool IsProductPurchased(string productId) => UM_InAppPurchaseManager.Owned.Contains(productId);

    public void Consume(string productId)
    {
        bool ok = UM_InAppPurchaseManager.Owned.Remove(productId);
        AndroidInAppPurchaseManager.RaiseConsumed(new BillingResult { IsSuccess = ok, Purchase = new GooglePurchaseTemplate { SKU = productId } });
    }
}

public static class UM_InAppPurchaseManager
{
    internal static readonly HashSet<string> Approved = new HashSet<string>(), Owned = new HashSet<string>();

    // Test hook: the next purchase of this SKU succeeds.
    public static void TestApproveNextPurchase(string productId) => Approved.Add(productId);

    public static UM_InAppClient Client { get; } = new UM_InAppClient();
    /// <summary>
    /// Nothing here fills this list, so it stays empty unless a caller adds products, and
    /// GetProductById then gives null; the plugin takes its products from its settings.
    /// </summary>
    public static List<UM_InAppProduct> InAppProducts { get; } = new List<UM_InAppProduct>();
    public static UM_InAppProduct GetProductById(string id) => InAppProducts.Find(p => p.id == id);
}
