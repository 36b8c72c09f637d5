using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElneRex.Store;
using Soomla.Store;
using UnityEngine;
using Xunit;

// The store and its rewards (issue 9): the store page's buttons, buying with virtual currency, the
// market side answering unpaid, restore, the initial coins, the locker keys, and (in-process, with
// the billing side acting as paid from test code only) what a paid purchase does.
public class StoreTests
{
	static readonly string[] OpenStore = { "wait 1", "cPrivacyHelper.OnAcceptPressed", "wait 1", "cTitleScreen.OnStorePressed", "wait 1" };

	// The values that the host printed for the calls that return one ("= value"), in order.
	static List<string> Values(string output)
	{
		return output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => l.Substring(2).Trim()).ToList();
	}

	static string Play(GameRun run, string[] before, params string[] commands)
	{
		return run.Play(before.Concat(commands).Append("quit").ToArray());
	}

	// J23: the store page's real-money buttons answer unpaid; the purchase-in-progress page shows and
	// hides, and the purchase lock is released, so the next button works too.
	[Fact]
	public void RealMoneyButtonsAnswerUnpaidAndLeaveTheStoreUsable()
	{
		using GameRun run = new GameRun();
		string output = Play(run, OpenStore,
			"screen",
			"cStoreItemIAP[mlpff_noads].PurchaseItem",
			"cUIManager.GetPageShownCount PURCHASE_IN_PROGRESS_SCREEN",
			"cUIManager.IsPageActive PURCHASE_IN_PROGRESS_SCREEN",
			"cFatStoreManager.IsAnyPurchaseInProgress",
			"cStoreItemIAP[btemplate_coinpacksmall].ButtonPressed",
			"cUIManager.GetPageShownCount PURCHASE_IN_PROGRESS_SCREEN",
			"cFatStoreManager.GetItemBalance mlpff_noads",
			"cFatStoreManager.GetItemBalance currency_coins",
			"Main.SaveDataPlayer.GetPlayerSetting PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY");

		Assert.Contains("page STORE_SCREEN", output);
		Assert.Contains("m_ItemName: Remove Ads", output);
		Assert.Contains("market purchase of 'mlpff_noads' (product 'mlpff_noads') is cancelled unpaid", output);
		Assert.Contains("market purchase of 'btemplate_coinpacksmall' (product 'btemplate_coinpacksmall') is cancelled unpaid", output);
		Assert.Equal(new[] { "1", "False", "False", "2", "0", "5", "False" }, Values(output));
		Assert.DoesNotContain("Exception", output);
	}

	// J23: the character template (priced 0 of itself) is bought through the store manager; a
	// lifetime good already owned is refused and the lock is released; it then equips and unequips.
	// The door good is bought with a locker key, and not again without one. (No catalogue good costs coins.)
	[Fact]
	public void VirtualGoodIsBoughtOnceAndEquipped()
	{
		using GameRun run = new GameRun();
		string output = Play(run, new[] { "wait 1" },
			"cFatStoreManager.StartPurchaseItem template_character true",
			"cFatStoreManager.GetItemBalance template_character",
			"cFatStoreManager.IsAnyPurchaseInProgress",
			"cFatStoreManager.StartPurchaseItem template_character true",
			"cFatStoreManager.GetItemBalance template_character",
			"cFatStoreManager.IsAnyPurchaseInProgress",
			"cUIManager.GetPageShownCount PURCHASE_IN_PROGRESS_SCREEN",
			"cUIManager.IsPageActive PURCHASE_IN_PROGRESS_SCREEN",
			"cFatStoreManager.EquipItem template_character",
			"cFatStoreManager.GetEquippedItem Characters",
			"cFatStoreManager.UnEquipItem template_character",
			"cFatStoreManager.IsEquipped template_character",
			"cFatStoreManager.GetItemBalance currency_coins",
			"cTapesDisplay.IncreaseLockerKeysCollected test 1",
			"cFatStoreManager.StartPurchaseItem door_open_01 true",
			"cFatStoreManager.StartPurchaseItem door_open_01 true",
			"cFatStoreManager.GetItemBalance door_open_01",
			"cFatStoreManager.GetItemBalance currency_lcoker_keys",
			"cFatStoreManager.IsAnyPurchaseInProgress");

		Assert.Equal(new[] { "1", "False", "1", "False", "2", "False", "template_character", "False", "5", "1", "0", "False" }, Values(output));
		Assert.DoesNotContain("Exception", output);
	}

	// J23: restore finds nothing, and the restore button takes a second press once the first ended.
	[Fact]
	public void RestoreFindsNothingAndTheButtonUnlocks()
	{
		using GameRun run = new GameRun();
		string output = Play(run, OpenStore,
			"cRestorePurchases.StartResorePurchases",
			"cRestorePurchases.StartResorePurchases",
			"cFatStoreManager.GetItemBalance mlpff_noads",
			"cFatStoreManager.GetItemBalance mlpff_combo");

		Assert.Equal(2, output.Split('\n').Count(l => l.Contains("nothing is restored")));
		Assert.Equal(new[] { "0", "0" }, Values(output));
	}

	// J24: the initial coins (the tweakable, 5) come on the first boot with the saved setting, and
	// not again on a later boot, even with the coins spent.
	[Fact]
	public void InitialCoinsAreGivenOnceOnFirstBoot()
	{
		using GameRun run = new GameRun();
		string first = Play(run, OpenStore,
			"screen",
			"Main.SaveDataPlayer.GetPlayerSetting PLAYER_HAS_RECEIVED_INITIAL_COINS",
			"cFatStoreManager.TakeItem currency_coins 5",
			"cFatStoreManager.GetItemBalance currency_coins");
		string second = run.Play("wait 1",
			"cFatStoreManager.GetItemBalance currency_coins",
			"Main.SaveDataPlayer.GetPlayerSetting PLAYER_HAS_RECEIVED_INITIAL_COINS",
			"quit");

		Assert.Contains("m_CoinsText: 5", first);
		Assert.Equal(new[] { "True", "0" }, Values(first));
		Assert.Equal(new[] { "0", "True" }, Values(second));
	}

	// J22/J24: locker keys rise (capped at 3), fall one at a time, are set (clamped) and reset; the
	// store's key row lights one icon a key and plays the effect of each slot gained.
	[Fact]
	public void LockerKeysRiseAndFallThroughTheDisplayHelpers()
	{
		using GameRun run = new GameRun();
		string output = Play(run, new[] { "wait 1", "cTapesDisplay.IncreaseLockerKeysCollected test 1" },
			"cPrivacyHelper.OnAcceptPressed",
			"wait 1",
			"cTitleScreen.OnStorePressed",
			"wait 1",
			"cTapesDisplay.IconActiveCount",
			"cTapesDisplay.IncreaseLockerKeysCollected test 5",
			"cTapesDisplay.GetLockerKeysCollected",
			"cTapesDisplay.Refresh",
			"cTapesDisplay.IconActiveCount",
			"ParticleSystem[KeyEffect1].get_isPlaying",
			"ParticleSystem[KeyEffect3].get_isPlaying",
			"cTapesDisplay.DecreaseLockerKeysCollected test 3",
			"cTapesDisplay.GetLockerKeysCollected",
			"cTapesDisplay.SetLockerKeysCollected test 9",
			"cTapesDisplay.GetLockerKeysCollected",
			"cTapesDisplay.SetLockerKeysCollected test 1",
			"cTapesDisplay.GetLockerKeysCollected",
			"cTapesDisplay.ResetLockerKeysCollected test",
			"cTapesDisplay.GetLockerKeysCollected");

		Assert.Equal(new[] { "1", "3", "3", "False", "True", "2", "3", "1", "0" }, Values(output));
	}

	// Raises what a paid market purchase raises (the SDK's order: OnMarketPurchase, the item given,
	// OnItemPurchased) as the market purchase starts: the billing side acts as paid, from test code only.
	static void BuyPaid(string buttonName)
	{
		Action<PurchasableVirtualItem> pay = item =>
		{
			StoreEvents.OnMarketPurchase(item, "test-token", new Dictionary<string, string>());
			item.Give(1);
			StoreEvents.OnItemPurchased(item, string.Empty);
		};
		StoreEvents.OnMarketPurchaseStarted += pay;
		try
		{
			GameObject.Find(buttonName).GetComponent<cStoreItemIAP>().PurchaseItem();
		}
		finally
		{
			StoreEvents.OnMarketPurchaseStarted -= pay;
		}
		Engine.Frame();
	}

	static void OpenStoreInProcess()
	{
		Engine.Run(1);
		UnityEngine.Object.FindObjectOfType<cPrivacyHelper>().OnAcceptPressed();
		Engine.Run(1);
		UnityEngine.Object.FindObjectOfType<cTitleScreen>().OnStorePressed();
		Engine.Run(1);
	}

	static bool Setting(cSaveDataComponent_Player.ePlayerSettings setting)
	{
		return Main.SaveDataPlayer.GetPlayerSetting(setting);
	}

	// J23/J24 paid: a coin pack adds its coins and the coin display follows after the purchase; the
	// no-ads item records the real-money and no-ads settings, turns the interstitials off, and the
	// next start passes the payment on to the ads library.
	[Fact]
	public void PaidCoinPackAndNoAdsDoWhatTheyPromise()
	{
		using InProcessGame game = new InProcessGame();
		OpenStoreInProcess();
		Main.SaveDataStats.SetNumberOfCompletedRuns(Main.TweakablesManager.m_nNumberOfRunsBeforeFirstInterstitial);
		cCoinsDisplay coins = UnityEngine.Object.FindObjectOfType<cCoinsDisplay>();
		Assert.Equal("5", coins.m_CoinsText.text);
		Assert.True(Main.GameManager.ShouldShowAdverts());

		BuyPaid("btemplate_coinpacksmall");
		Engine.Run(1);
		Assert.Equal(25, Main.FatStoreManager.GetItemBalance(FatStore.COINS_CURRENCY_ITEM_ID));
		Assert.Equal("25", coins.m_CoinsText.text);
		Assert.False(Main.FatStoreManager.IsAnyPurchaseInProgress());
		Assert.False(Main.UIManager.IsPageActive(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN));

		BuyPaid("mlpff_noads");
		Assert.True(Setting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_SETTINGS_HAS_SPENT_REAL_MONEY));
		Assert.True(Setting(cSaveDataComponent_Player.ePlayerSettings.PLAYER_HAS_DISABLED_ADVERTS));
		Assert.True(Main.PurchasedNoAdsItem);
		Assert.False(Main.GameManager.ShouldShowAdverts());
		Assert.False(Main.FatStoreManager.IsAnyPurchaseInProgress());
		Assert.Equal(2, Main.UIManager.GetPageShownCount(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN));

		// The next start over the same data tells the ads library that a payment was made.
		using GameRun next = new GameRun();
		foreach (string file in Directory.GetFiles(game.DataDir))
			File.Copy(file, Path.Combine(next.DataDir, Path.GetFileName(file)));
		string output = next.Play("wait 1", "Main.get_PurchasedNoAdsItem", "quit");
		Assert.Contains("AdFramework: paymentMade 1", output);
		Assert.Contains("= True", output);
	}

	// J24 paid: the combo pack gives no-ads and unlimited energy, once: given again later (as a
	// restore would), it gives nothing more.
	[Fact]
	public void PaidComboPackGrantsNoAdsAndUnlimitedEnergyOnce()
	{
		using InProcessGame game = new InProcessGame();
		OpenStoreInProcess();
		Assert.False(Main.m_EnergyManager.HasUnlimitedEnergy());

		BuyPaid("mlpff_combo");
		Assert.Equal(1, Main.FatStoreManager.GetItemBalance(Main.NoAdsItemID));
		Assert.True(Main.m_EnergyManager.HasUnlimitedEnergy());
		Assert.True(Main.SaveDataPlayer.ComboPackContentGiven);

		Main.FatStoreManager.TakeItem(Main.NoAdsItemID);
		Main.FatStoreManager.TakeItem(Main.ComboPackItemID);
		Main.FatStoreManager.GiveItemForFree(Main.ComboPackItemID, 1, "restored");
		Assert.Equal(0, Main.FatStoreManager.GetItemBalance(Main.NoAdsItemID));
	}
}
