// Stands in for Soomla Store's item classes (Soomla.Store): VirtualItem, PurchasableVirtualItem,
// VirtualCurrency, VirtualCurrencyPack, VirtualGood, SingleUseVG, SingleUsePackVG, LifetimeVG,
// EquippableVG and UpgradeVG. Giving and taking work for real on the balances kept by
// StoreStorage and raise the balance events as Soomla does: a currency raises
// OnCurrencyBalanceChanged, a good OnGoodBalanceChanged, each with (item, new balance, amount
// added; negative when taken). Packs pass on to the currency or good they hold. A lifetime good
// is owned once (balance 0 or 1). An upgrade, when given, becomes its good's current upgrade and
// raises OnGoodUpgrade.

using UnityEngine;

namespace Soomla.Store
{
	public abstract class VirtualItem : SoomlaEntity<VirtualItem>
	{
		protected VirtualItem(string name, string description, string itemId)
			: base(itemId, name, description)
		{
		}

		/// <summary>
		/// The same value as the public field ID.
		/// </summary>
		public string ItemId
		{
			get { return ID; }
		}

		/// <summary>
		/// Gives the amount and answers the new balance.
		/// </summary>
		public abstract int Give(int amount);

		internal abstract int Take(int amount);

		internal abstract int GetBalance();

		/// <summary>
		/// Adds to the balance kept by StoreStorage (never below 0), tells raise the new balance and
		/// the amount really added, and answers the new balance. Nothing changes for 0.
		/// </summary>
		protected int ChangeStoredBalance(int amountAdded, System.Action<int, int> raise)
		{
			int balance = GetBalance();
			if (amountAdded == 0)
			{
				return balance;
			}

			int newBalance = Mathf.Max(0, balance + amountAdded);
			StoreStorage.SetBalance(ItemId, newBalance);
			raise(newBalance, newBalance - balance);
			return newBalance;
		}
	}

	public abstract class PurchasableVirtualItem : VirtualItem
	{
		public PurchaseType PurchaseType;

		protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId)
		{
			PurchaseType = purchaseType;
			if (purchaseType != null)
			{
				purchaseType.AssociatedItem = this;
			}
		}

		internal void Buy(string payload)
		{
			PurchaseType.Buy(payload);
		}
	}

	public class VirtualCurrency : VirtualItem
	{
		public VirtualCurrency(string name, string description, string itemId)
			: base(name, description, itemId)
		{
		}

		public override int Give(int amount)
		{
			return ChangeBalance(amount);
		}

		internal override int Take(int amount)
		{
			return ChangeBalance(-amount);
		}

		internal override int GetBalance()
		{
			return StoreStorage.GetBalance(ItemId);
		}

		private int ChangeBalance(int amountAdded)
		{
			return ChangeStoredBalance(amountAdded, (balance, added) => StoreEvents.OnCurrencyBalanceChanged?.Invoke(this, balance, added));
		}
	}

	public class VirtualCurrencyPack : PurchasableVirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;

		public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
		}

		/// <summary>
		/// Gives the pack's currency, CurrencyAmount for each pack, and answers the currency's balance.
		/// </summary>
		public override int Give(int amount)
		{
			return StoreInfo.GetItemByItemId(CurrencyItemId).Give(amount * CurrencyAmount);
		}

		internal override int Take(int amount)
		{
			return StoreInfo.GetItemByItemId(CurrencyItemId).Take(amount * CurrencyAmount);
		}

		/// <summary>
		/// A pack is never held itself.
		/// </summary>
		internal override int GetBalance()
		{
			return 0;
		}
	}

	public abstract class VirtualGood : PurchasableVirtualItem
	{
		protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}

		public override int Give(int amount)
		{
			return ChangeBalance(amount);
		}

		internal override int Take(int amount)
		{
			return ChangeBalance(-amount);
		}

		internal override int GetBalance()
		{
			return StoreStorage.GetBalance(ItemId);
		}

		protected int ChangeBalance(int amountAdded)
		{
			return ChangeStoredBalance(amountAdded, (balance, added) => StoreEvents.OnGoodBalanceChanged?.Invoke(this, balance, added));
		}
	}

	public class SingleUseVG : VirtualGood
	{
		public SingleUseVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}
	}

	public class SingleUsePackVG : VirtualGood
	{
		public string GoodItemId;
		public int GoodAmount;

		public SingleUsePackVG(string goodItemId, int amount, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			GoodItemId = goodItemId;
			GoodAmount = amount;
		}

		/// <summary>
		/// Gives the pack's single-use good, GoodAmount for each pack, and answers that good's balance.
		/// </summary>
		public override int Give(int amount)
		{
			return StoreInfo.GetItemByItemId(GoodItemId).Give(amount * GoodAmount);
		}

		internal override int Take(int amount)
		{
			return StoreInfo.GetItemByItemId(GoodItemId).Take(amount * GoodAmount);
		}

		internal override int GetBalance()
		{
			return 0;
		}
	}

	public class LifetimeVG : VirtualGood
	{
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
		}

		/// <summary>
		/// Owned once: gives one when not owned, nothing more.
		/// </summary>
		public override int Give(int amount)
		{
			if (amount <= 0 || GetBalance() >= 1)
			{
				return GetBalance();
			}
			return ChangeBalance(1);
		}

		internal override int Take(int amount)
		{
			if (amount <= 0 || GetBalance() <= 0)
			{
				return GetBalance();
			}
			return ChangeBalance(-GetBalance());
		}
	}

	public class EquippableVG : LifetimeVG
	{
		public enum EquippingModel
		{
			LOCAL,
			CATEGORY,
			GLOBAL
		}

		public EquippingModel Equipping;

		public EquippableVG(EquippingModel equippingModel, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			Equipping = equippingModel;
		}

		internal void Equip()
		{
			if (GetBalance() <= 0)
			{
				Debug.LogWarning("Soomla Store: cannot equip '" + ItemId + "', it is not owned.");
				return;
			}

			// CATEGORY: equipping one good takes off the other goods of its category; GLOBAL: every
			// other equippable good; LOCAL: none.
			if (Equipping != EquippingModel.LOCAL)
			{
				VirtualCategory category = StoreInfo.GetCategoryForVirtualGood(ItemId);
				foreach (EquippableVG other in StoreInfo.GetEquippableGoods())
				{
					if (other == this || !StoreStorage.IsEquipped(other.ItemId))
					{
						continue;
					}
					if (Equipping == EquippingModel.GLOBAL || (category != null && category.GoodItemIds.Contains(other.ItemId)))
					{
						other.UnEquip();
					}
				}
			}

			StoreStorage.SetEquipped(ItemId, true);
			StoreEvents.OnGoodEquipped?.Invoke(this);
		}

		internal void UnEquip()
		{
			StoreStorage.SetEquipped(ItemId, false);
			StoreEvents.OnGoodUnEquipped?.Invoke(this);
		}
	}

	public class UpgradeVG : LifetimeVG
	{
		public string GoodItemId;
		public string NextItemId;
		public string PrevItemId;

		public UpgradeVG(string goodItemId, string nextItemId, string prevItemId, string name, string description, string itemId, PurchaseType purchaseType)
			: base(name, description, itemId, purchaseType)
		{
			GoodItemId = goodItemId;
			NextItemId = nextItemId;
			PrevItemId = prevItemId;
		}

		/// <summary>
		/// Makes this upgrade its good's current upgrade (raising OnGoodUpgrade) and owns it.
		/// </summary>
		public override int Give(int amount)
		{
			VirtualGood good = (VirtualGood)StoreInfo.GetItemByItemId(GoodItemId);
			if (VirtualGoodsStorage.GetCurrentUpgrade(good) == this)
			{
				return GetBalance();
			}

			VirtualGoodsStorage.AssignCurrentUpgrade(good, this);
			return base.Give(amount);
		}

		/// <summary>
		/// Taking the current upgrade steps the good back to the previous upgrade, or to none.
		/// </summary>
		internal override int Take(int amount)
		{
			VirtualGood good = (VirtualGood)StoreInfo.GetItemByItemId(GoodItemId);
			if (VirtualGoodsStorage.GetCurrentUpgrade(good) != this)
			{
				return GetBalance();
			}

			UpgradeVG previous = string.IsNullOrEmpty(PrevItemId) ? null : (UpgradeVG)StoreInfo.GetItemByItemId(PrevItemId);
			VirtualGoodsStorage.AssignCurrentUpgrade(good, previous);
			return base.Take(amount);
		}
	}
}
