/*
 * Lets IAPManager drive any platform's purchases through one contract; each event reports success
 * as a bool, and IAPManager calls RegisterToEvents before Init.
 */
using System;

/// <summary>
/// A platform's in-app purchase service.
/// </summary>
public interface IAPService
{
    event Action<bool> productListFetched;
    event Action<bool> purchaseCompleted;
    event Action<bool> restorePurchaseCompleted;

    bool Initialized { get; }
    bool CanMakePayments { get; }

    void Init();
    void RegisterToEvents();
    void DeregisterFromEvents();
    void FetchProductsList();
    void RestorePurchases();
    void Buy(string itemId);
}
