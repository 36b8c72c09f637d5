// Stands in for Soomla Store's catalogue types (Soomla.Store): the IStoreAssets interface that the
// game implements (FatStore), VirtualCategory, and the exceptions InsufficientFundsException and
// VirtualItemNotFoundException.

using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class VirtualCategory
	{
		public string Name;
		public List<string> GoodItemIds;

		public VirtualCategory(string name, List<string> goodItemIds)
		{
			Name = name;
			GoodItemIds = goodItemIds;
		}
	}

	/// <summary>
	/// Thrown when a virtual-item price is more than the balance of the item that pays it.
	/// </summary>
	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId)
			: base("Not enough of '" + itemId + "' to pay for the purchase.")
		{
		}
	}

	/// <summary>
	/// Thrown when an item id is not in the catalogue.
	/// </summary>
	public class VirtualItemNotFoundException : Exception
	{
		public VirtualItemNotFoundException(string lookupBy, string lookupVal)
			: base("No store item with " + lookupBy + " '" + lookupVal + "'.")
		{
		}
	}
}
