/*
 * Implements IAPService over the Prime31 Google Play billing plugin. Init starts billing with the
 * license key. Once the plugin reports that billing is supported, the product list from IAPManager
 * is queried, and that same inventory query also serves as restore. RegisterToEvents must be
 * called for plugin results to reach the handlers, which turn them into the service's three bool
 * events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class IAPGooglePlay : IAPService
{
    public event Action<bool> productListFetched;
    public event Action<bool> purchaseCompleted;
    public event Action<bool> restorePurchaseCompleted;
    
    private const string _kPublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

    private bool _initialized = false;
    public bool Initialized { get { return _initialized; } }

    private bool _billingSupported = false;
    public bool CanMakePayments { get { return _billingSupported; } }

    public IAPGooglePlay()
    {
        Debug.Log("IAPGooglePlay::IAPGooglePlay()");
    }

    //Init APIs

    public void Init()
    {
        Debug.Log("IAPGooglePlay::Init()");
        GoogleIAB.init(_kPublicKey);
    }

    public void RegisterToEvents()
    {
        Debug.Log("IAPGooglePlay::RegisterToEvents()");

        GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
        
        GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
        
        GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
    }

    public void DeregisterFromEvents()
    {
        Debug.Log("IAPGooglePlay::DeregisterFromEvents()");

        GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent; 
        
        GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
    }

    //Purchase List APIs

    public void FetchProductsList()
    {
        Debug.Log("IAPGooglePlay::FetchProductsList("+SingletonBehavior<IAPManager>.Instance.ProductIDs[0]+")");
        GoogleIAB.queryInventory(SingletonBehavior<IAPManager>.Instance.ProductIDs);
    }

    /// <summary>
    /// Restoring runs the same inventory query. Its result arrives as restorePurchaseCompleted and,
    /// for each owned item, as purchaseCompleted.
    /// </summary>
    public void RestorePurchases()
    {
        Debug.Log("IAPGooglePlay::RestorePurchases()");
        FetchProductsList();
    }

    public void Buy(string itemId)
    {
        Debug.Log("IAPGooglePlay::Buy(" + itemId + ")");
        GoogleIAB.purchaseProduct(itemId);
    }

    //Query Inventory APIs

    private void QueryInventoryFailedEvent(string obj)
    {
        Debug.Log("IAPGooglePlay::QueryInventoryFailedEvent()");

        // Initialized turns true only after a successful inventory query and goes back to false
        // after a failed one, whatever the billing support state.
        _initialized = false;
        if(restorePurchaseCompleted != null)
        {
            restorePurchaseCompleted(false);
        }
    }

    private void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("IAPGooglePlay::QueryInventorySucceededEvent()");

        _initialized = true;

        // Each owned item is replayed through PurchaseSucceededEvent, and items in other states
        // are skipped. For example, two owned items give two purchaseCompleted(true) calls, then
        // one restorePurchaseCompleted(true).
        for(int i=0; i<purchases.Count; ++i)
        {
            Debug.Log("GooglePurchase: " + purchases[i].productId);
            if(purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
            {
                PurchaseSucceededEvent(purchases[i]);
            }
        }

        if(restorePurchaseCompleted != null)
        {
            restorePurchaseCompleted(true);
        }
    }

    //Purchase APIs

    private void PurchaseFailedEvent(string arg1, int arg2)
    {
        Debug.Log("IAPGooglePlay::PurchaseFailedEvent()");
        if(purchaseCompleted != null)
        {
            purchaseCompleted(false);
        }
    }

    private void PurchaseSucceededEvent(GooglePurchase obj)
    {
        Debug.Log("IAPAppStore::PurchaseSucceededEvent()");
        if(purchaseCompleted != null)
        {
            // A success event still reports false if the purchase is not in the purchased state.
            purchaseCompleted(obj.purchaseState == GooglePurchase.GooglePurchaseState.Purchased);
        }
    }

    //Setup APIs

    private void BillingNotSupportedEvent(string obj)
    {
        Debug.Log("IAPGooglePlay::BillingNotSupportedEvent()");

        _billingSupported = false;
    }

    private void BillingSupportedEvent()
    {
        Debug.Log("IAPGooglePlay::BillingSupportedEvent()");

        // Billing support triggers the first product query, and a successful query then sets
        // Initialized.
        _billingSupported = true;
        FetchProductsList();
    }
}
