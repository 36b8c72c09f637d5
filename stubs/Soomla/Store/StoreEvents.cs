// Stands in for Soomla Store's Soomla.Store.StoreEvents: the store's events as public static
// delegates, each starting as an empty delegate so raising one with no subscriber is safe. The
// stand-in raises them itself (SoomlaStore, StoreInventory, the items and the purchase types);
// being public fields, any code may also raise them, as the SDK's own event-invoker would.
// OnIabServiceStarted/Stopped are Android-only in the SDK and are declared here always; nothing
// here raises them, nor OnMarketPurchase, OnMarketRefund, OnBillingSupported,
// OnBillingNotSupported or OnUnexpectedStoreError (no market is ever reached).

using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public class StoreEvents
	{
		public static Action OnBillingNotSupported = delegate { };
		public static Action OnBillingSupported = delegate { };
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged = delegate { };
		public static Action<VirtualGood, int, int> OnGoodBalanceChanged = delegate { };
		public static Action<EquippableVG> OnGoodEquipped = delegate { };
		public static Action<EquippableVG> OnGoodUnEquipped = delegate { };
		public static Action<VirtualGood, UpgradeVG> OnGoodUpgrade = delegate { };
		public static Action OnIabServiceStarted = delegate { };
		public static Action OnIabServiceStopped = delegate { };
		public static Action<PurchasableVirtualItem, string> OnItemPurchased = delegate { };
		public static Action<PurchasableVirtualItem> OnItemPurchaseStarted = delegate { };
		public static Action<string> OnMarketItemsRefreshFailed = delegate { };
		public static Action<List<MarketItem>> OnMarketItemsRefreshFinished = delegate { };
		public static Action OnMarketItemsRefreshStarted = delegate { };
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted = delegate { };
		public static Action<PurchasableVirtualItem> OnMarketRefund = delegate { };
		public static Action<bool> OnRestoreTransactionsFinished = delegate { };
		public static Action OnRestoreTransactionsStarted = delegate { };
		public static Action OnSoomlaStoreInitialized = delegate { };
		public static Action<int> OnUnexpectedStoreError = delegate { };
	}
}
