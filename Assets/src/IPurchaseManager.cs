/*
 * A purchase contract initialised with product SKUs that buys or restores, signals completion by
 * an event, and exposes IsProcessing.
 */
using System;

public interface IPurchaseManager
{
    event Action purchaseComplete;

    bool IsProcessing { get; }
    void Init(string[] skus);
    void RestorePurchases(bool isSecure = true);
    void PurchaseProduct(string skuToBuy, bool isSecured = true);
}
