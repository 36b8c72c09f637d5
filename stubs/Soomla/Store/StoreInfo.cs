// Stands in for Soomla Store's Soomla.Store.StoreInfo: the catalogue, filled from the game's
// IStoreAssets by SoomlaStore.Initialize. Items are found by item id (an unknown id throws
// VirtualItemNotFoundException, as in Soomla); categories are listed, and a good's category and
// its first upgrade are looked up (null when there is none).

using System.Collections.Generic;

namespace Soomla.Store
{
	public class StoreInfo
	{
		public static List<VirtualCategory> Categories = new List<VirtualCategory>();

		private static Dictionary<string, VirtualItem> m_Items = new Dictionary<string, VirtualItem>();
		private static Dictionary<string, VirtualCategory> m_CategoryOfGood = new Dictionary<string, VirtualCategory>();
		private static List<EquippableVG> m_EquippableGoods = new List<EquippableVG>();

		public static VirtualItem GetItemByItemId(string itemId)
		{
			VirtualItem item;
			if (itemId != null && m_Items.TryGetValue(itemId, out item))
			{
				return item;
			}
			throw new VirtualItemNotFoundException("itemId", itemId);
		}

		public static VirtualCategory GetCategoryForVirtualGood(string goodItemId)
		{
			VirtualCategory category;
			if (goodItemId != null && m_CategoryOfGood.TryGetValue(goodItemId, out category))
			{
				return category;
			}
			return null;
		}

		/// <summary>
		/// The upgrade with no previous upgrade among the good's upgrades, or null.
		/// </summary>
		public static UpgradeVG GetFirstUpgradeForVirtualGood(string goodItemId)
		{
			foreach (VirtualItem item in m_Items.Values)
			{
				UpgradeVG upgrade = item as UpgradeVG;
				if (upgrade != null && upgrade.GoodItemId == goodItemId && string.IsNullOrEmpty(upgrade.PrevItemId))
				{
					return upgrade;
				}
			}
			return null;
		}

		internal static List<EquippableVG> GetEquippableGoods()
		{
			return m_EquippableGoods;
		}

		/// <summary>
		/// Replaces the catalogue with the currencies, goods, packs and categories of the assets.
		/// </summary>
		internal static void SetStoreAssets(IStoreAssets storeAssets)
		{
			m_Items = new Dictionary<string, VirtualItem>();
			m_CategoryOfGood = new Dictionary<string, VirtualCategory>();
			m_EquippableGoods = new List<EquippableVG>();
			Categories = new List<VirtualCategory>();

			foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
			{
				m_Items[currency.ItemId] = currency;
			}
			foreach (VirtualGood good in storeAssets.GetGoods())
			{
				m_Items[good.ItemId] = good;
				if (good is EquippableVG)
				{
					m_EquippableGoods.Add((EquippableVG)good);
				}
			}
			foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
			{
				m_Items[pack.ItemId] = pack;
			}
			foreach (VirtualCategory category in storeAssets.GetCategories())
			{
				Categories.Add(category);
				foreach (string goodItemId in category.GoodItemIds)
				{
					m_CategoryOfGood[goodItemId] = category;
				}
			}
		}
	}
}
