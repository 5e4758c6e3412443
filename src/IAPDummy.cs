/*
 * Implements IAPService without a store. Every call only logs, no event is ever raised, and both
 * Initialized and CanMakePayments report false, so callers see a service that is never ready to
 * sell.
 */
using UnityEngine;
using System;

public class IAPDummy : IAPService
{
    public event Action<bool> productListFetched;
    public event Action<bool> purchaseCompleted;
    public event Action<bool> restorePurchaseCompleted;

    public bool Initialized { get { return false; } }
    public bool CanMakePayments { get { return false; } }

    public IAPDummy()
    {
        Debug.Log("IAPDummy::IAPDummy()");
    }

    //Init APIs

    public void Init()
    {
        Debug.Log("IAPDummy::Init()");
    }

    public void RegisterToEvents()
    {
        Debug.Log("IAPDummy::RegisterToEvents()");
    }

    public void DeregisterFromEvents()
    {
        Debug.Log("IAPDummy::DeregisterFromEvents()");
    }

    //Purchase List APIs

    public void FetchProductsList()
    {
        Debug.Log("IAPDummy::FetchProductsList()");
    }

    public void RestorePurchases()
    {
        Debug.Log("IAPDummy::RestorePurchases()");
    }

    /// <summary>
    /// Buy neither purchases anything nor raises purchaseCompleted, so a caller waiting on that
    /// event gets no answer.
    /// </summary>
    public void Buy(string itemId)
    {
        Debug.Log("IAPDummy::Buy(" + itemId + ")");
    }
}
