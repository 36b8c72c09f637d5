// Stands in for Soomla Store's purchase types (Soomla.Store): PurchaseType, PurchaseWithMarket
// with its MarketItem, and PurchaseWithVirtualItem.
// - With virtual items the purchase works for real: OnItemPurchaseStarted, then the price is
//   checked (InsufficientFundsException when the balance is short), taken from the target item
//   (a balance-changed event), the item is given (a balance-changed event) and OnItemPurchased is
//   raised.
// - With the market (real money) there is no billing here: OnMarketPurchaseStarted, then
//   OnMarketPurchaseCancelled. A market purchase is never paid and gives nothing.

using UnityEngine;

namespace Soomla.Store
{
	public abstract class PurchaseType
	{
		/// <summary>
		/// The item this price belongs to; set when the item is made.
		/// </summary>
		public PurchasableVirtualItem AssociatedItem;

		internal abstract void Buy(string payload);
	}

	public class MarketItem
	{
		public string ProductId;
		public double Price;
		/// <summary>
		/// The store's localized price; empty until the market reports prices, which it never
		/// does here.
		/// </summary>
		public string MarketPriceAndCurrency = string.Empty;

		public MarketItem(string productId, double price)
		{
			ProductId = productId;
			Price = price;
		}
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(MarketItem marketItem)
		{
			MarketItem = marketItem;
		}

		internal override void Buy(string payload)
		{
			StoreEvents.OnMarketPurchaseStarted?.Invoke(AssociatedItem);
			Debug.Log("Soomla Store: no billing service here, the market purchase of '" + AssociatedItem.ItemId + "' (product '" + MarketItem.ProductId + "') is cancelled unpaid.");
			StoreEvents.OnMarketPurchaseCancelled?.Invoke(AssociatedItem);
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			TargetItemId = targetItemId;
			Amount = amount;
		}

		internal override void Buy(string payload)
		{
			StoreEvents.OnItemPurchaseStarted?.Invoke(AssociatedItem);

			VirtualItem target = StoreInfo.GetItemByItemId(TargetItemId);
			if (target.GetBalance() < Amount)
			{
				throw new InsufficientFundsException(TargetItemId);
			}

			target.Take(Amount);
			AssociatedItem.Give(1);

			StoreEvents.OnItemPurchased?.Invoke(AssociatedItem, payload);
		}
	}
}
