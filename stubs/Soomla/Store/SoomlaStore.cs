// Stands in for Soomla Store's Soomla.Store.SoomlaStore. Initialize fills the catalogue from the
// game's IStoreAssets, loads the kept balances and raises OnSoomlaStoreInitialized. There is no
// market (billing) service here: refreshing market details raises OnMarketItemsRefreshStarted and
// then OnMarketItemsRefreshFailed; restoring raises OnRestoreTransactionsStarted and then
// OnRestoreTransactionsFinished(false), restoring nothing; cancelling has nothing to cancel.

using UnityEngine;

namespace Soomla.Store
{
	public class SoomlaStore
	{
		/// <summary>
		/// May be called again (as on a new start); the catalogue and balances are then read anew.
		/// </summary>
		public static bool Initialize(IStoreAssets storeAssets)
		{
			StoreInfo.SetStoreAssets(storeAssets);
			StoreStorage.Load();
			Debug.Log("Soomla Store: initialized with store assets version " + storeAssets.GetVersion() + ".");
			StoreEvents.OnSoomlaStoreInitialized?.Invoke();
			return true;
		}

		public static void RefreshMarketItemsDetails()
		{
			StoreEvents.OnMarketItemsRefreshStarted?.Invoke();
			StoreEvents.OnMarketItemsRefreshFailed?.Invoke("No market service is available.");
		}

		public static void RestoreTransactions()
		{
			StoreEvents.OnRestoreTransactionsStarted?.Invoke();
			Debug.Log("Soomla Store: no market service is available, nothing is restored.");
			StoreEvents.OnRestoreTransactionsFinished?.Invoke(false);
		}

		public static void CancelTransactions()
		{
			Debug.Log("Soomla Store: CancelTransactions, no market purchase is pending.");
		}
	}
}
