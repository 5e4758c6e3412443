// Stand-in for the Prime31 Google Play in-app billing plug-in (a billing service). It answers unpaid: init reports
// billing supported, queryInventory succeeds with the owned purchases (none, unless a test's own call adds one)
// and a sku info for each id, and every purchase fails.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
            Canceled,
            Refunded
        }

        public string productId;
        public GooglePurchaseState purchaseState;
    }

    public class GoogleSkuInfo
    {
        public string productId;
    }

    public static class GoogleIABManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent;
        public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static Action<string> queryInventoryFailedEvent;
        public static Action<GooglePurchase> purchaseSucceededEvent;
        public static Action<string, int> purchaseFailedEvent;
    }

    public static class GoogleIAB
    {
        private const int _kBillingUnavailable = 3;

        // Only a test adds to it.
        public static readonly List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();

        public static void init(string publicKey)
        {
            if (GoogleIABManager.billingSupportedEvent != null) GoogleIABManager.billingSupportedEvent();
        }

        public static void queryInventory(string[] skus)
        {
            List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
            foreach (string sku in skus) skuInfos.Add(new GoogleSkuInfo { productId = sku });
            if (GoogleIABManager.queryInventorySucceededEvent != null)
            {
                GoogleIABManager.queryInventorySucceededEvent(new List<GooglePurchase>(ownedPurchases), skuInfos);
            }
        }

        public static void purchaseProduct(string sku)
        {
            if (GoogleIABManager.purchaseFailedEvent != null)
            {
                GoogleIABManager.purchaseFailedEvent("no payment for " + sku, _kBillingUnavailable);
            }
        }
    }
}
