using System;
using System.Collections.Generic;
using ElneRex.Store;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The store and its rewards (issue 9): the catalogue, buying, the market side answering unpaid,
// restore, the initial coins, the combo pack and the locker keys.
public class StoreTests
{
	[Fact]
	public void Probe()
	{
		using InProcessGame game = new InProcessGame();
		Engine.Run(1);
		cPrivacyHelper.SetConsent(true);
		Main.UIManager.ShowPage(cPage.ePage.STORE_SCREEN);
		Engine.Run(1);
		Action<PurchasableVirtualItem> pay = item =>
		{
			StoreEvents.OnMarketPurchase(item, "token", new Dictionary<string, string>());
			item.Give(1);
			StoreEvents.OnItemPurchased(item, "");
		};
		StoreEvents.OnMarketPurchaseStarted += pay;
		try
		{
			GameObject.Find("btemplate_coinpacksmall").GetComponent<cStoreItemIAP>().PurchaseItem();
		}
		finally
		{
			StoreEvents.OnMarketPurchaseStarted -= pay;
		}
		Engine.Run(1);
		System.IO.File.WriteAllText("/tmp/store-probe.txt", game.Output.ToString() + "\ncoins=" + Main.FatStoreManager.GetItemBalance("currency_coins") + " label=" + GameObject.FindObjectOfType<cCoinsDisplay>().m_CoinsText.text + " inprogress=" + Main.FatStoreManager.IsAnyPurchaseInProgress() + " shown=" + Main.UIManager.GetPageShownCount(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN) + " active=" + Main.UIManager.IsPageActive(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN));
	}
}
