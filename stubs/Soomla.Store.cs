// Stand-in for the Soomla store (namespace Soomla.Store), written from what StoreAssets and
// StoreWindow call. It keeps the goods of the economy it is started with and their balances in
// memory. The market answers unpaid: buying or restoring grants nothing; only a test's own
// GiveItem grants an item.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {
    public interface IStoreAssets {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public class VirtualCurrency { }

    public class VirtualCurrencyPack { }

    public class VirtualCategory { }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType {
        public readonly string productId;
        public readonly double price;

        public PurchaseWithMarket(string productId, double price) { this.productId = productId; this.price = price; }
    }

    public class VirtualGood {
        public readonly string itemId;
        public readonly PurchaseType purchaseType;

        public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) {
            this.itemId = itemId;
            this.purchaseType = purchaseType;
        }
    }

    /// <summary>A good bought once and kept.</summary>
    public class LifetimeVG : VirtualGood {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType) { }
    }

    public static class StoreEvents {
        public static Action OnSoomlaStoreInitialized = delegate { };
    }

    public class VirtualItemNotFoundException : UnityException {
        public VirtualItemNotFoundException(string itemId) : base("no virtual item with id " + itemId) { }
    }

    public static class SoomlaStore {
        internal static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static void Initialize(IStoreAssets storeAssets) {
            balances.Clear();
            foreach (VirtualGood good in storeAssets.GetGoods()) {
                balances[good.itemId] = 0;
            }
            StoreEvents.OnSoomlaStoreInitialized();
        }

        public static void RestoreTransactions() { Debug.Log("Store: the market has no purchases to restore"); }
    }

    public static class StoreInventory {
        public static int GetItemBalance(string itemId) =>
            SoomlaStore.balances.TryGetValue(itemId, out int balance) ? balance : throw new VirtualItemNotFoundException(itemId);

        public static void BuyItem(string itemId) {
            GetItemBalance(itemId);
            Debug.Log("Store: the market was asked to buy " + itemId + "; it is not paid");
        }

        /// <summary>A test's own grant of an item.</summary>
        public static void GiveItem(string itemId, int amount) { SoomlaStore.balances[itemId] = GetItemBalance(itemId) + amount; }
    }
}
