/*
 * Runs in-app purchases behind a preloader. Each request stores a completion handler keyed by
 * package id and subscribes once to the purchase event. When a result arrives, the preloader is
 * hidden and that package's handler is removed and called with the status; a result for an unknown
 * package only logs an error.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MonetizationHelper
{
    private static readonly Dictionary<string, Action<bool, string>> _onPurchaseCompleteHandlers = new Dictionary<string, Action<bool, string>>();
    /// <summary>
    /// Stops the static subscription to InAppManager.OnPurchase from being added more than once.
    /// </summary>
    private static bool _isRegisteredCallback = false;

    private static void RegisterCallback()
    {
        if (_isRegisteredCallback) return;

        InAppManager.OnPurchase += InAppManagerOnPurchase;
        _isRegisteredCallback = true;
    }

    public static void PurchaseItemWithPreloader(string package, Action<bool, string> onPurchaseComplete)
    {
        WindowManager.Instance.ShowWidget<PopupPreloader>();

        RegisterCallback();

        // A newer request for the same package replaces the earlier handler, which is then never
        // called.
        if (_onPurchaseCompleteHandlers.ContainsKey(package))
        {
            _onPurchaseCompleteHandlers.Remove(package);
        }
        _onPurchaseCompleteHandlers.Add(package, onPurchaseComplete);

        InAppManager.Instance.BuyProduct(package);
    }

    private static void InAppManagerOnPurchase(bool status, string packageId)
    {
        WindowManager.Instance.HideWidget<PopupPreloader>();

        Action<bool, string> action;
        if (_onPurchaseCompleteHandlers.ContainsKey(packageId))
        {
            action = _onPurchaseCompleteHandlers[packageId];
            // Removed before it is called, so each handler runs at most once.
            _onPurchaseCompleteHandlers.Remove(packageId);
        }
        else
        {
            Debug.LogError("Innap callback not found for id " + packageId);
            return;
        }

        action(status, packageId);
    }
}
