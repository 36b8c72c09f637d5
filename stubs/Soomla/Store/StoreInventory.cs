// Stands in for Soomla Store's Soomla.Store.StoreInventory: the player's side of the local
// economy, working for real on the catalogue (StoreInfo) and the kept balances: balances, giving
// and taking, buying (virtual-currency prices are paid from the balance or throw
// InsufficientFundsException; market prices start a market purchase that answers unpaid),
// equipping and upgrading. An unknown item id throws VirtualItemNotFoundException, as in Soomla.

namespace Soomla.Store
{
	public class StoreInventory
	{
		public static int GetItemBalance(string itemId)
		{
			return StoreInfo.GetItemByItemId(itemId).GetBalance();
		}

		public static void GiveItem(string itemId, int amount)
		{
			StoreInfo.GetItemByItemId(itemId).Give(amount);
		}

		public static void TakeItem(string itemId, int amount)
		{
			StoreInfo.GetItemByItemId(itemId).Take(amount);
		}

		public static void BuyItem(string itemId)
		{
			((PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId)).Buy(string.Empty);
		}

		public static void EquipVirtualGood(string goodItemId)
		{
			((EquippableVG)StoreInfo.GetItemByItemId(goodItemId)).Equip();
		}

		public static void UnEquipVirtualGood(string goodItemId)
		{
			((EquippableVG)StoreInfo.GetItemByItemId(goodItemId)).UnEquip();
		}

		public static bool IsVirtualGoodEquipped(string goodItemId)
		{
			return StoreStorage.IsEquipped(StoreInfo.GetItemByItemId(goodItemId).ItemId);
		}

		/// <summary>
		/// The equipped good of the category, or null when none is equipped.
		/// </summary>
		public static EquippableVG GetEquippedVirtualGood(VirtualCategory category)
		{
			foreach (string goodItemId in category.GoodItemIds)
			{
				EquippableVG good = StoreInfo.GetItemByItemId(goodItemId) as EquippableVG;
				if (good != null && StoreStorage.IsEquipped(good.ItemId))
				{
					return good;
				}
			}
			return null;
		}

		/// <summary>
		/// The item id of the good's current upgrade, or "" when it has none.
		/// </summary>
		public static string GetGoodCurrentUpgrade(string goodItemId)
		{
			UpgradeVG upgrade = VirtualGoodsStorage.GetCurrentUpgrade((VirtualGood)StoreInfo.GetItemByItemId(goodItemId));
			return upgrade == null ? string.Empty : upgrade.ItemId;
		}

		/// <summary>
		/// 0 with no upgrade; otherwise the place of the current upgrade in the chain, the first being 1.
		/// </summary>
		public static int GetGoodUpgradeLevel(string goodItemId)
		{
			UpgradeVG upgrade = VirtualGoodsStorage.GetCurrentUpgrade((VirtualGood)StoreInfo.GetItemByItemId(goodItemId));
			if (upgrade == null)
			{
				return 0;
			}

			int level = 1;
			while (!string.IsNullOrEmpty(upgrade.PrevItemId))
			{
				upgrade = (UpgradeVG)StoreInfo.GetItemByItemId(upgrade.PrevItemId);
				level++;
			}
			return level;
		}

		/// <summary>
		/// Buys the good's next upgrade (the first one when it has none) at that upgrade's price.
		/// </summary>
		public static void UpgradeGood(string goodItemId)
		{
			VirtualGood good = (VirtualGood)StoreInfo.GetItemByItemId(goodItemId);
			UpgradeVG current = VirtualGoodsStorage.GetCurrentUpgrade(good);
			UpgradeVG next;
			if (current == null)
			{
				next = StoreInfo.GetFirstUpgradeForVirtualGood(goodItemId);
			}
			else if (string.IsNullOrEmpty(current.NextItemId))
			{
				next = null;
			}
			else
			{
				next = (UpgradeVG)StoreInfo.GetItemByItemId(current.NextItemId);
			}

			if (next == null)
			{
				UnityEngine.Debug.Log("Soomla Store: '" + goodItemId + "' has no further upgrade.");
				return;
			}

			next.Buy(string.Empty);
		}
	}
}
