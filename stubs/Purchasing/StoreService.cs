// Stand-in for the Unity IAP billing service: every purchase answers as not paid unless a test sets PayNextPurchase.
using System;

namespace UnityEngine.Purchasing
{
    public static class StoreService
    {
        // Only a test's own code sets this; it pays the next purchase and then resets.
        public static bool PayNextPurchase;

        public static void Initialize(Action<bool> done)
        {
            done?.Invoke(true);
        }

        // Answers done(productId, paid).
        public static void Purchase(string productId, Action<string, bool> done)
        {
            bool paid = PayNextPurchase;
            PayNextPurchase = false;
            Debug.Log("Purchase " + productId + (paid ? ": paid" : ": not paid"));
            done?.Invoke(productId, paid);
        }

        // Consumables are spent once granted, so a restore finds nothing to give back.
        public static void Restore(Action<bool> done)
        {
            done?.Invoke(true);
        }
    }
}
