/*
 * Wraps the Soomla store for the game. A MonoBehaviour registers itself as Main.FatStoreManager,
 * initializes Soomla (and Soomla Profile when a ProfileEvents object exists), and answers queries
 * on item names, prices, balances, upgrades, categories and icons. Purchases run one at a time.
 * StartPurchaseItem records the item in m_LastAttemptedPurchase and in the shared static
 * sPurchaseItem, which holds the caller's callbacks and state, then asks Soomla to buy or upgrade.
 * Results come back through ProcessPurchase, which drives the callbacks, and through the Soomla
 * OnItemPurchased event, which clears the in-progress marker. Static Action events tell other code
 * about purchases, restores, free grants and shortfalls.
 */
namespace ElneRex.Store
{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;

	/// <summary>
	/// Awake publishes this component as Main.FatStoreManager, which sPurchaseItem uses to reach
	/// it. Icon lookups are built in Awake, and the Soomla store is initialized in Start.
	/// </summary>
	public class cFatStoreManager : MonoBehaviour
	{
		//---------------------------------------------------------------------------
		///<summary>
		/// A callback for when the purchase process is started.
		///</summary>
		public delegate void StartPurchaseCallback();

		///<summary>
		/// A callback for when an item is successfully purchased..
		///</summary>
		public delegate void SuccessfulPurchaseCallback( string itemID );

		///<summary>
		/// A callback for when an error occurs during the purchase process.
		///</summary>
		public delegate void FailedPurchaseCallback();

		//---------------------------------------------------------------------------
		public enum eCurrencyIconSizes
		{
			/// <summary>
			/// This size selector is handed on to cCurrencyIcons.GetCurrencyIcon. The per-size
			/// getters below call separate cCurrencyIcons methods instead.
			/// </summary>
			CURRENCY_ICON_SMALL
		,	CURRENCY_ICON_MEDIUM
		,	CURRENCY_ICON_LARGE
		}

		//---------------------------------------------------------------------------
		private enum ePurchaseState
		{
			/// <summary>
			/// Lifecycle of the single tracked purchase. Setup puts it in STATE_START_PURCHASE and
			/// OnPurchaseStarted moves it to STATE_WAITING_FOR_COMPLETION. Success and failure set
			/// STATE_COMPLETED or STATE_ERROR, then reset straight back to STATE_NONE.
			/// ProcessPurchase acts on a result only in the waiting state.
			/// </summary>
			STATE_NONE
		,	STATE_START_PURCHASE
		,	STATE_WAITING_FOR_COMPLETION
		,	STATE_COMPLETED
		,	STATE_ERROR
		}

		//---------------------------------------------------------------------------
		public List<cCurrencyIcons>				m_CurrencyIcons			= new List<cCurrencyIcons>();	//Edit this list to your own icons for each currency and range of sizes.				
		/// <summary>
		/// Maps a currency name to its index in m_CurrencyIcons. When names are duplicated, the
		/// first entry wins.
		/// </summary>
		public Dictionary<string, int>			m_CurrencyIconLookup	= new Dictionary<string, int>();//Quick lookup, created in Awake().
		public List<cIAPIcons>					m_IAPIcons				= new List<cIAPIcons>();		//Edit this list to your own icons for each IAP package you have set up.	
		/// <summary>
		/// Maps a Soomla item id to its index in m_IAPIcons, built the same way as the currency
		/// lookup.
		/// </summary>
		public Dictionary<string, int>			m_IAPIconLookup			= new Dictionary<string, int>();//Quick lookup, created in Awake().

		//---------------------------------------------------------------------------
		private static sPurchaseItem			m_PurchaseItem			= new sPurchaseItem();	    

		/// <summary>
		/// Set only when outside code calls SoomlaHasBeenInitialised. SetupStore does not set it.
		/// </summary>
		private bool							m_SoomlaInitialised		= false;									//Flag indicating when initialisation has been completed.
		/// <summary>
		/// True when SetupStore found a Soomla.Profile.ProfileEvents object and initialized the
		/// profile module.
		/// </summary>
		private bool							m_UseSoomlaProfile		= false;
		/// <summary>
		/// Starts false, so no market refresh is requested until
		/// SetMarketItemRefreshInProgress(false) is called. It is cleared again after each request
		/// is sent.
		/// </summary>
		private bool							m_ReadyForMarketItemRefreshRequest		= false;
		/// <summary>
		/// Once MarketItemsHaveBeenRefreshed sets this, RefreshMarketDetails never requests prices
		/// again for the life of this component.
		/// </summary>
		private bool							m_HasRefreshedStoreMarketPrices			= false;
		// Last item the player tried to purch8ase
		private string							m_LastAttemptedPurchase = string.Empty;

		/// <summary>
		/// Stays -1 until SetupStore reads the version from the FatStore instance during Start.
		/// </summary>
		private int								m_EconomySaveStructureVersion = -1;

		//---------------------------------------------------------------------------
		// EVENT DELEGATES
		//---------------------------------------------------------------------------
		public static System.Action OnStartMarketPurchase = delegate { };
		/// <summary>
		/// Each event starts as an empty delegate, so the class can invoke it directly (as
		/// CloseWaitPopup does) with no null check when nobody has subscribed.
		/// </summary>
		public static System.Action OnEndMarketPurchase = delegate { };
		public static System.Action OnStartMarketRestore = delegate { };
		public static System.Action OnEndMarketRestore = delegate { };

		/// <summary>
		/// Raised with the item id when Soomla reports a purchase while no purchase was started
		/// through StartPurchaseItem.
		/// </summary>
		public static System.Action<string> OnItemRestorePurchase = delegate { };

		/// <summary>
		/// Arguments are the item id, the currency id, the full cost and the shortfall (cost minus
		/// current balance).
		/// </summary>
		public static System.Action<string, string, int, int> OnCantAffordVirtualItem = delegate { };

		/// <summary>
		/// Arguments are the currency id, the amount given and the caller's reason string.
		/// </summary>
		public static System.Action<string, int, string> OnGiveCurrencyForFree = delegate { };

		/// <summary>
		/// Arguments are the item id, the reason string and the silent flag. The amount given is
		/// not passed on.
		/// </summary>
		public static System.Action<string, string, bool> OnGiveItemForFree = delegate { };
		//---------------------------------------------------------------------------
		// BASE METHODS
		//---------------------------------------------------------------------------
		private void Awake()
		{
			Main.FatStoreManager = this;

			//Create a quick icon lookup.
			int iIndex = 0;
			// The index counts every list entry, skipped duplicates included, so each stored value
			// is the entry's real position in the list. Example: [Gold, Gems, Gold] gives Gold ->
			// 0 and Gems -> 1, and the second Gold is ignored.
			foreach (cCurrencyIcons crIcon in m_CurrencyIcons)
			{
				// The ContainsKey check keeps Dictionary.Add from throwing on a repeated name.
				if ( m_CurrencyIconLookup.ContainsKey( crIcon.GetCurrencyName() ) )
				{
					iIndex++;
					continue;
				}

				m_CurrencyIconLookup.Add( crIcon.GetCurrencyName(), iIndex++ );
			}

			iIndex = 0;
			// The same scheme is used for IAP icons, keyed by Soomla id.
			foreach (cIAPIcons crIcon in m_IAPIcons)
			{
				if ( m_IAPIconLookup.ContainsKey( crIcon.GetSoomlaID() ) )
				{
					iIndex++;
					continue;
				}

				m_IAPIconLookup.Add( crIcon.GetSoomlaID(), iIndex++ );
			}

			return;
		}

		//---------------------------------------------------------------------------
		private void Start()
		{
			// The store is set up before the reachability subscription, so a reachability change
			// cannot trigger a market refresh before SoomlaStore.Initialize has been called.
			SetupStore();

			RalsaTro.OnReachabilityChanged += RefreshMarketDetails;

			// Every OnItemPurchased event from Soomla goes to onItemPurchased, whichever code
			// started the purchase.
			Soomla.Store.StoreEvents.OnItemPurchased += onItemPurchased;
			return;
		}

		//---------------------------------------------------------------------------
		private void onItemPurchased(Soomla.Store.PurchasableVirtualItem pvi, string payload)
		{
			// An empty marker means StartPurchaseItem did not start this purchase, so it is only
			// reported as a restore. Otherwise the marker is cleared so a new purchase can start.
			// The callbacks held by sPurchaseItem are not driven from here; ProcessPurchase does
			// that.
			if (string.IsNullOrEmpty(m_LastAttemptedPurchase))
			{
				//This is an in app purchase ( Other than the originating player choice,
				//It could come from Google Play auto renewal )
				// Need to exit so we don't trie purchase the item again!!
				OnItemRestorePurchase.Invoke(pvi.ItemId);
			}
			else
			{
				// PurchaseHandled ignores the id it is given, so the marker clears even when the
				// event names a different item than the one attempted.
				PurchaseHandled(pvi.ItemId);
			}
		}

		//---------------------------------------------------------------------------
		private void RefreshMarketDetails( RalsaTro.eOnlineStatus status, bool bWasOffline )
		{
			//Do this once we become online ( and be less tempremental about it if not )
			if( status != RalsaTro.eOnlineStatus.ONLINE_STATUS_NONE && !m_HasRefreshedStoreMarketPrices && m_ReadyForMarketItemRefreshRequest)
			{
				try
				{
					// All three conditions must hold: some online status, prices not yet
					// refreshed, and no request outstanding. If this call throws, the ready flag
					// stays true, so the next reachability change tries again.
					Soomla.Store.SoomlaStore.RefreshMarketItemsDetails();
					m_ReadyForMarketItemRefreshRequest = false;
				}
				catch(System.Exception ex)
				{
					Debug.LogException(ex);
				}
			}

			return;
		}

		//---------------------------------------------------------------------------
		public void SetMarketItemRefreshInProgress( bool inProgress )
		{
			// The argument is inverted. Passing true marks a request as outstanding and blocks
			// RefreshMarketDetails; passing false allows the next request.
			m_ReadyForMarketItemRefreshRequest = !inProgress;
		}

		//---------------------------------------------------------------------------
		public void MarketItemsHaveBeenRefreshed()
		{
			m_HasRefreshedStoreMarketPrices = true;
		}

		//---------------------------------------------------------------------------
		//Retrieval methods for the storage of currency icons..
		//---------------------------------------------------------------------------
		public Texture2D GetCurrencyIcon(string currencyName, eCurrencyIconSizes iconSize)
		{
			// An unknown name returns null rather than throwing. The same holds for each icon
			// getter below.
			if (m_CurrencyIconLookup.ContainsKey( currencyName ) )
			{
				return m_CurrencyIcons[ m_CurrencyIconLookup[currencyName] ].GetCurrencyIcon(iconSize);
			}

			return null;
		}

		//---------------------------------------------------------------------------
		public Texture2D GetCurrencyIconSmall(string currencyName)
		{
			if ( m_CurrencyIconLookup.ContainsKey( currencyName ) )
			{
				return m_CurrencyIcons[ m_CurrencyIconLookup[currencyName] ].GetIconSmall();
			}

			return null;
		}

		//---------------------------------------------------------------------------
		public Texture2D GetCurrencyIconMedium(string currencyName)
		{
			if ( m_CurrencyIconLookup.ContainsKey( currencyName ) )
			{
				return m_CurrencyIcons[ m_CurrencyIconLookup[currencyName] ].GetIconMedium();
			}

			return null;
		}

		//---------------------------------------------------------------------------
		public Texture2D GetCurrencyIconLarge(string currencyName)
		{
			if ( m_CurrencyIconLookup.ContainsKey( currencyName ) )
			{
				return m_CurrencyIcons[ m_CurrencyIconLookup[currencyName] ].GetIconLarge();
			}

			return null;
		}

		//---------------------------------------------------------------------------
		public Texture2D GetIAPIcon(string soomlaId)
		{
			if( m_IAPIconLookup.ContainsKey( soomlaId ) )
			{
				return m_IAPIcons[ m_IAPIconLookup[soomlaId] ].GetTexture();
			}

			return null;
		}

		//---------------------------------------------------------------------------
		public void GetIAPIcon(string soomlaId, out Texture2D tex)
		{
			// In this out variant, tex is set to null when the id is unknown; otherwise
			// cIAPIcons.GetTexture(out) fills it.
			if( m_IAPIconLookup.ContainsKey( soomlaId ) )
			{
				m_IAPIcons[ m_IAPIconLookup[soomlaId] ].GetTexture(out tex);
				return;
			}

			tex = null;
			return;
		}

		//---------------------------------------------------------------------------
		//Base Info retrieval
		//---------------------------------------------------------------------------
		public string GetItemName(string soomlaItemID, bool translate = false )
		{
			// A null or empty id, and an id for which Soomla returns no item, both give an empty
			// string.
			if (string.IsNullOrEmpty(soomlaItemID))
			{
				return string.Empty;
			}

			Soomla.Store.VirtualItem vi = Soomla.Store.StoreInfo.GetItemByItemId(soomlaItemID);
			if (vi == null)
			{
				return string.Empty;
			}

			// vi.Name is used as the I2 localization term key. When translate is false, or the
			// term has no translation, the raw Soomla name is returned.
			if (translate)
			{
				string translation = string.Empty;
				// If the term has no translation, the untranslated name is returned.
				if (I2.Loc.LocalizationManager.TryGetTermTranslation(vi.Name,out translation))
				{
					return translation;
				}
			}

			return vi.Name;
		}

		//---------------------------------------------------------------------------
		public string GetItemDescription(string soomlaItemID, bool translate = false)
		{
			if (string.IsNullOrEmpty(soomlaItemID))
			{
				return string.Empty;
			}

			Soomla.Store.VirtualItem vi = Soomla.Store.StoreInfo.GetItemByItemId(soomlaItemID);
			if (vi == null)
			{
				return string.Empty;
			}

			// Works like GetItemName, using vi.Description as the term key.
			if (translate)
			{
				string translation = string.Empty;
				if (I2.Loc.LocalizationManager.TryGetTermTranslation(vi.Description, out translation))
				{
					return translation;
				}
			}
			return vi.Description;
		}

		//---------------------------------------------------------------------------
		public string GetItemCurrencyID(string soomlaItemID)
		{
			// Returns the id of the item paid with for virtual-priced items. Real-money items and
			// an id with no item give an empty string.
			Soomla.Store.PurchasableVirtualItem vi = (Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId(soomlaItemID);
			if (vi == null)
			{
				return string.Empty;
			}

			if (vi.PurchaseType is Soomla.Store.PurchaseWithMarket)
			{
				return string.Empty;
			}

			return ((Soomla.Store.PurchaseWithVirtualItem)vi.PurchaseType).TargetItemId;
		}

		//---------------------------------------------------------------------------
		public virtual string GetItemCost(string itemId)
		{
			Soomla.Store.PurchasableVirtualItem vi = (Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (vi == null)
			{
				return string.Empty;
			}

			// For market items, the live MarketPriceAndCurrency string is preferred and mirrored
			// into PlayerPrefs. A price seen once can then still be shown later when the market
			// details come back empty.
			if( vi.PurchaseType is Soomla.Store.PurchaseWithMarket )
			{
				//Real money cost!
				if( giveMarketItemsForFree() )
				{
					return I2.Loc.ScriptLocalization.UI_General.FreeIAP;
				}
			    
			    // The key is "RealMoney_" plus the item id plus the line terminator that
			    // AppendLine adds. Any other code that reads this cached price must build the key
			    // the same way.
			    System.Text.StringBuilder strItemCostKey = new StringBuilder();
			    strItemCostKey.Append("RealMoney_");
			    strItemCostKey.AppendLine(itemId);
			    string realMoneyPrice = ((Soomla.Store.PurchaseWithMarket)vi.PurchaseType).MarketItem.MarketPriceAndCurrency;
			    if(string.IsNullOrEmpty(realMoneyPrice))
			    {
			        // With no live price, the cached string is returned if one exists, otherwise
			        // "N/A".
			        if(PlayerPrefs.HasKey(strItemCostKey.ToString()))
			        {
			            return PlayerPrefs.GetString(strItemCostKey.ToString());
			        }
			        else
			        {
			            return "N/A";
			        }
			    }
			    else
			    {
			        // The price is written only when the key is new or the stored string differs,
			        // so PlayerPrefs.Save runs at most once per call.
			        if(!PlayerPrefs.HasKey(strItemCostKey.ToString()))
			        {
			            PlayerPrefs.SetString(strItemCostKey.ToString(),realMoneyPrice);
			            PlayerPrefs.Save();
			        }

			        if(string.Compare(PlayerPrefs.GetString(strItemCostKey.ToString()),realMoneyPrice) != 0)
			        {
			            PlayerPrefs.SetString(strItemCostKey.ToString(),realMoneyPrice);
			            PlayerPrefs.Save();
			        }
			        
			        return realMoneyPrice;
			    }
			}
			else if (vi.PurchaseType is Soomla.Store.PurchaseWithVirtualItem )
			{
				// Virtual-priced items show the amount with group separators, e.g. 12500 ->
				// "12,500". The separator follows the current culture.
				return ((Soomla.Store.PurchaseWithVirtualItem)vi.PurchaseType).Amount.ToString("#,##0");
			}

			// Any other purchase type gives an empty string.
			return string.Empty;
		}

		//---------------------------------------------------------------------------
		private bool giveMarketItemsForFree()
		{
			//For public builds now we always charge
			return false;
		}

		//---------------------------------------------------------------------------
		public virtual double GetItemCostAsDouble(string itemId)
		{
			Soomla.Store.PurchasableVirtualItem vi = (Soomla.Store.PurchasableVirtualItem)Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (vi == null)
			{
				return 0.0d;
			}

			// This is the numeric counterpart of GetItemCost. It returns MarketItem.Price for
			// real-money items, the currency amount for virtual ones, and 0 for a missing item or
			// any other purchase type.
			if (vi.PurchaseType is Soomla.Store.PurchaseWithMarket)
			{
				return ((Soomla.Store.PurchaseWithMarket)vi.PurchaseType).MarketItem.Price;
			}
			else if (vi.PurchaseType is Soomla.Store.PurchaseWithVirtualItem )
			{
				return ((Soomla.Store.PurchaseWithVirtualItem)vi.PurchaseType).Amount;
			}

			return 0.0d;
		}

		//---------------------------------------------------------------------------
		public bool IsRealMoneyPurchase(Soomla.Store.VirtualItem item)
		{
			// Returns true only for PurchaseWithMarket. A null item gives false.
			Soomla.Store.PurchasableVirtualItem vi = (Soomla.Store.PurchasableVirtualItem)item;
			if (vi == null)
			{
				return false;
			}
			if (vi.PurchaseType is Soomla.Store.PurchaseWithMarket)
			{
				return true;
			}
			else if (vi.PurchaseType is Soomla.Store.PurchaseWithVirtualItem)
			{
				return false;
			}

			return false;
		}

		//---------------------------------------------------------------------------
		public bool IsRealMoneyPurchase(string itemId)
		{
			// This string overload looks the item up first, and an id with no item gives false.
			Soomla.Store.VirtualItem item = Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (item == null)
			{
				return false;
			}

			Soomla.Store.PurchasableVirtualItem vi = (Soomla.Store.PurchasableVirtualItem)item;
			if (vi == null)
			{
				return false;
			}

			if (vi.PurchaseType is Soomla.Store.PurchaseWithMarket)
			{
				return true;
			}
			else if (vi.PurchaseType is Soomla.Store.PurchaseWithVirtualItem)
			{
				return false;
			}

			return false;
		}

		//---------------------------------------------------------------------------
		public int GetNumItemsInPack(string itemId)
		{
			if (string.IsNullOrEmpty(itemId))
			{
				return 0;
			}

			Soomla.Store.VirtualGood good = (Soomla.Store.VirtualGood)Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (good == null)
			{
				return 0;
			}

			// The type match is exact, so only SingleUsePackVG itself (not a subclass) reports its
			// GoodAmount. Every other good gives 0.
			if (good.GetType() == typeof(Soomla.Store.SingleUsePackVG))
			{
				return ((Soomla.Store.SingleUsePackVG)good).GoodAmount;
			}

			return 0;
		}

		//---------------------------------------------------------------------------
		// Economy
		//---------------------------------------------------------------------------
		private int getUpgradeVGMaximumLevel( string itemId )
		{
			// Counts the upgrade chain by following NextItemId from the first upgrade. A chain U1
			// -> U2 -> U3 gives 3, and a good with no upgrades gives 0.
			Soomla.Store.UpgradeVG uVG = Soomla.Store.StoreInfo.GetFirstUpgradeForVirtualGood( itemId );
			if( uVG == null )
			{
				return 0;
			}

			int level = 1;

			while( !string.IsNullOrEmpty( uVG.NextItemId ) )
			{
				uVG = (Soomla.Store.UpgradeVG)Soomla.Store.StoreInfo.GetItemByItemId( uVG.NextItemId );
				level++;
			}

			return level;
		}

		//---------------------------------------------------------------------------
		private void SetupStore()
		{
			var eventHandler = new StoreEventHandler();

			FatStore fStore = new FatStore();
			// The economy version is taken from the same FatStore instance handed to Soomla, and
			// GetEconomySaveStructureVersion exposes it.
			m_EconomySaveStructureVersion = fStore.GetVersion();
			Soomla.Store.SoomlaStore.Initialize(fStore);

			// Profile support is switched on only when a Soomla.Profile.ProfileEvents object
			// exists when Start runs. Otherwise SoomlaProfile is not initialized and
			// UsingProfileComponent returns false.
			Soomla.Profile.ProfileEvents profileEvents = FindObjectOfType<Soomla.Profile.ProfileEvents>();
			if( profileEvents != null)
			{
				m_UseSoomlaProfile = true;
				Soomla.Profile.SoomlaProfile.Initialize();
			}
		}

		//---------------------------------------------------------------------------
		public int GetEconomySaveStructureVersion()
		{
			return m_EconomySaveStructureVersion;
		}

		//---------------------------------------------------------------------------
		public void SoomlaHasBeenInitialised()
		{
			m_SoomlaInitialised	= true;
		}

		//---------------------------------------------------------------------------
		public bool HasSoomlaBeenInitialised()
		{
			return m_SoomlaInitialised;
		}

		//---------------------------------------------------------------------------
		public bool UsingProfileComponent()
		{
			return m_UseSoomlaProfile;
		}

		//---------------------------------------------------------------------------
		public void ShowWaitPopup()
		{
			// OnStartMarketPurchase fires before the wait page is shown. When no wait page is
			// wanted, sPurchaseItem.OnPurchaseStarted raises the same event itself, so it is
			// raised once per started purchase either way.
			OnStartMarketPurchase();

			Main.UIManager.ShowPage(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
			return;
		}

		//---------------------------------------------------------------------------
		public void CloseWaitPopup()
		{
			// Called on every success and failure whether or not the wait page was shown, so
			// OnEndMarketPurchase is raised and HidePage runs each time.
			OnEndMarketPurchase();

			Main.UIManager.HidePage(cPage.ePage.PURCHASE_IN_PROGRESS_SCREEN);
			return;
		}

		//---------------------------------------------------------------------------
		private void purchaseVirtualGood(string itemId, bool bSilent)
		{
			// bSilent suppresses only the can't-afford report; the purchase itself runs the same
			// way.
			Soomla.Store.VirtualItem vi = Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			bool bUpgradeVG = false;
			if( vi is Soomla.Store.UpgradeVG )
			{
				bUpgradeVG = true;
			}
			
			// Upgrades are bought through their base good. m_PurchaseItem.m_ItemID is replaced
			// with the good's id, so a ProcessPurchase success for this purchase must carry the
			// good's id, not the upgrade's, to match.
			if( bUpgradeVG )
			{
				try
				{
					Soomla.Store.UpgradeVG uVG = (Soomla.Store.UpgradeVG)vi;
					string goodItemID = uVG.GoodItemId;
					m_PurchaseItem.m_ItemID = goodItemID;

					Soomla.Store.StoreInventory.UpgradeGood(goodItemID);
				}
				catch (Soomla.Store.InsufficientFundsException)
				{
					// OnPurchaseFailed runs the failed callback, clears m_LastAttemptedPurchase
					// and resets the tracked purchase, all before the shortfall is reported.
					m_PurchaseItem.OnPurchaseFailed();

					if (!bSilent)
					{
						Soomla.Store.UpgradeVG uVG = (Soomla.Store.UpgradeVG)vi;
						if (uVG != null)
						{
							// The shortfall comes from the upgrade's own virtual price. Example: a
							// price of 500 gold with 320 held reports a shortfall of 180.
							HandleCantAffordItem(uVG.ItemId, ((Soomla.Store.PurchaseWithVirtualItem)uVG.PurchaseType).TargetItemId, ((Soomla.Store.PurchaseWithVirtualItem)uVG.PurchaseType).Amount);
						}
					}
				}
			}
			else
			{
				// A lifetime good that is already owned (balance above 0) fails at once without
				// calling Soomla, so the failed callback runs and the in-progress marker is
				// cleared.
				if( vi is Soomla.Store.LifetimeVG )
				{
					//NOTE: If we already own this item, don't buy another one (this is a general
					//rule since lifetime VGs should only be equipped once)

					int balance = GetItemBalance(itemId);
					if (balance > 0)
					{
						m_PurchaseItem.OnPurchaseFailed();
						return;
					}
				}

				try
				{
					// giveMarketItemsForFree returns false, so every item goes through BuyItem.
					// Its result is expected back through ProcessPurchase and onItemPurchased
					// rather than here.
					if (IsRealMoneyPurchase(vi) && giveMarketItemsForFree())
					{
						Soomla.Store.StoreInventory.GiveItem(itemId,1);
						m_PurchaseItem.OnPurchaseSuccess();
					}
					else
					{
						//This indicates a btn press and generates a purchase request
						Soomla.Store.StoreInventory.BuyItem(itemId);
					}
				}
				catch (Soomla.Store.InsufficientFundsException)
				{
					m_PurchaseItem.OnPurchaseFailed();

					if (!bSilent)
					{
						// This is the same shortfall report as the upgrade branch, using the
						// item's own virtual price.
						Soomla.Store.PurchasableVirtualItem pVI = (Soomla.Store.PurchasableVirtualItem)vi;
						if (pVI != null)
						{
							HandleCantAffordItem(pVI.ItemId, ((Soomla.Store.PurchaseWithVirtualItem)pVI.PurchaseType).TargetItemId, ((Soomla.Store.PurchaseWithVirtualItem)pVI.PurchaseType).Amount);
						}
					}
				}
			}

			return;
		}

		//---------------------------------------------------------------------------
		public void StartPurchaseItem( string itemId, bool showWait, StartPurchaseCallback start = null, SuccessfulPurchaseCallback success = null, FailedPurchaseCallback failed = null)
		{
			// Only one purchase runs at a time. While m_LastAttemptedPurchase is set, further
			// calls return without invoking any of the given callbacks.
			if (!string.IsNullOrEmpty( m_LastAttemptedPurchase))
			{
				//Something else is already in the process of being purchased...

				return;
			}

			// The marker is set before the purchase call, so onItemPurchased treats the resulting
			// Soomla event as this purchase rather than as a restore.
			m_LastAttemptedPurchase = itemId;
			m_PurchaseItem.Setup(itemId, ePurchaseState.STATE_START_PURCHASE, showWait, start, success, failed );
			// OnPurchaseStarted runs the start callback, moves to the waiting state, and raises
			// the start event or shows the wait page. It must come after Setup, which stores the
			// callbacks.
			m_PurchaseItem.OnPurchaseStarted();

			// bSilent is passed as false, so an unaffordable item always raises
			// OnCantAffordVirtualItem here.
			purchaseVirtualGood(itemId, false);

			return;
		}

		//---------------------------------------------------------------------------
		public bool IsItemPurchaseInProgress( string itemId )
		{
			// An empty itemId matches when no purchase is in progress, because the marker is then
			// empty too.
			if( string.Compare( itemId, m_LastAttemptedPurchase ) == 0 )
			{
				return true;
			}

			return false;
		}

		//---------------------------------------------------------------------------
		//This is to enable a simple check to see if any IAP is in progress..
		//---------------------------------------------------------------------------
		public bool IsAnyPurchaseInProgress()
		{
			// The marker is cleared by PurchaseHandled, which onItemPurchased and
			// sPurchaseItem.OnPurchaseFailed call. A successful ProcessPurchase alone does not
			// clear it.
			return !string.IsNullOrEmpty( m_LastAttemptedPurchase );
		}

		//---------------------------------------------------------------------------
		public void PurchaseHandled( string itemId )
		{
			//If this fails or succeeds it's the end of attempting to purchase...

			m_LastAttemptedPurchase = string.Empty;
		}

		//---------------------------------------------------------------------------
		public void HandleCantAffordItem(string itemID, string currency, int cost)
		{
			int currBalance = GetItemBalance(currency);
			// If the balance already covers the cost, the shortfall comes out as zero or negative.
			int shortfall = cost - currBalance;
			OnCantAffordVirtualItem( itemID, currency, cost, shortfall );
			return;
		}

		//---------------------------------------------------------------------------
		public void ResetStoreState()
		{
			return;
		}

		//---------------------------------------------------------------------------
		// RESTORE PURCHASES
		//---------------------------------------------------------------------------
		public void RestorePurchases()
		{
			// OnStartMarketRestore fires before the request. RestorePurchasesComplete, called from
			// outside, raises the matching end event.
			OnStartMarketRestore();
			Soomla.Store.SoomlaStore.RestoreTransactions();
			return;
		}

		//---------------------------------------------------------------------------
		public void CancelPurchases()
		{
			Soomla.Store.SoomlaStore.CancelTransactions();
			return;
		}

		//---------------------------------------------------------------------------
		public void RestorePurchasesComplete(bool status)
		{
			//Just need to know this has finished for certain UI display etc!
			OnEndMarketRestore();
			return;
		}
		//---------------------------------------------------------------------------
		public void ProcessPurchase(bool success, string itemId = "")
		{
			// In STATE_NONE the result is dropped. While waiting, a success counts only if itemId
			// matches the tracked id; a mismatched success is ignored and the purchase stays
			// waiting. Any failure ends the purchase whatever the id. Every other state resets the
			// tracked purchase without running callbacks.
			switch (m_PurchaseItem.m_PurchaseState)
			{
				case ePurchaseState.STATE_NONE:
				{
					//We're not expecting a response!	
				}
				break;

				case ePurchaseState.STATE_WAITING_FOR_COMPLETION:
				{					
					if (success)
					{
						if (string.Compare(itemId, m_PurchaseItem.m_ItemID) == 0)
						{
							m_PurchaseItem.OnPurchaseSuccess();
						}
					}
					else
					{
						m_PurchaseItem.OnPurchaseFailed();
					}
				}
				break;

				default:
				// Cancelled, resetting ....
				m_PurchaseItem.ResetToDefault();
				break;
			}

			return;
		}

		//---------------------------------------------------------------------------
		private void GiveCurrencyForFree(string currencyId, int amount, string why)
		{
			Soomla.Store.StoreInventory.GiveItem(currencyId, amount);			
			// The grant happens first, so listeners run after StoreInventory.GiveItem has
			// returned.
			OnGiveCurrencyForFree( currencyId, amount, why );
			return;
		}

		//---------------------------------------------------------------------------
		public void GiveItemForFree(Soomla.Store.VirtualItem item, int amount, string why, bool bSilent = false)
		{
			if (item != null)
			{
				// The type check is exact. A VirtualCurrency item takes the currency path and
				// raises OnGiveCurrencyForFree; every other item raises OnGiveItemForFree, which
				// does not receive the amount. A null item does nothing.
				if (item.GetType() == typeof(Soomla.Store.VirtualCurrency))
				{
					GiveCurrencyForFree( item.ItemId, amount, why );
				}
				else
				{
					Soomla.Store.StoreInventory.GiveItem(item.ItemId, amount);
					OnGiveItemForFree( item.ItemId, why, bSilent );					
				}
			}
		}

		//---------------------------------------------------------------------------
		public void GiveItemForFree(string itemId, int amount, string why, bool bSilent = false)
		{
			try
			{
				// A lookup failure surfaces here as VirtualItemNotFoundException, which is logged
				// and not rethrown.
				Soomla.Store.VirtualItem vi = Soomla.Store.StoreInfo.GetItemByItemId(itemId);
				GiveItemForFree( vi, amount, why, bSilent);
			}
			catch (Soomla.Store.VirtualItemNotFoundException)
			{
				Debug.Log("GiveItemForFree : virtual item '" + itemId + "' not found in store");
			}
		}

		//---------------------------------------------------------------------------
		public void GiveItemForFreeIfNotOwned(string itemId, string why, bool bEquip = false, bool bSilent = false)
		{
			// Any non-zero balance counts as owned. Exactly one copy is given, and only when the
			// balance is 0.
			if (Soomla.Store.StoreInventory.GetItemBalance(itemId) != 0)
			{
				// Already owned
				return;
			}

			Soomla.Store.VirtualItem vi = Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (vi == null)
			{
				return;
			}

			Soomla.Store.StoreInventory.GiveItem(itemId, 1);
			OnGiveItemForFree( itemId, why, bSilent );

			// Equipping follows the grant, so the good is owned when equipping is requested.
			if (bEquip)
			{
				Soomla.Store.StoreInventory.EquipVirtualGood(itemId);
			}
			return;
		}

		//---------------------------------------------------------------------------
		public void EquipItem(string itemId, bool bReduce = false)
		{
			// The good is equipped first. With bReduce, one unit is then taken from the balance;
			// the take is skipped when the id is not in the store catalog.
			Soomla.Store.StoreInventory.EquipVirtualGood(itemId);

			Soomla.Store.VirtualItem pVI = Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (pVI == null)
			{
				return;
			}

			if( bReduce )
			{
				Soomla.Store.StoreInventory.TakeItem(itemId, 1);
			}
		}

		//---------------------------------------------------------------------------
		public void UnEquipItem(string itemId, bool bReduce = false)
		{
			// Uses the same order as EquipItem: unequip first, then optionally take one unit.
			Soomla.Store.StoreInventory.UnEquipVirtualGood(itemId);

			Soomla.Store.VirtualItem pVI = Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (pVI == null)
			{
				return;
			}

			if( bReduce )
			{
				Soomla.Store.StoreInventory.TakeItem(itemId, 1);
			}
		}

		//---------------------------------------------------------------------------
		public void TakeItem(Soomla.Store.VirtualGood item, int amount = 1, string why = "")
		{
			if (item != null)
			{
				Soomla.Store.StoreInventory.TakeItem( item.ItemId, amount);
			}
		}

		//---------------------------------------------------------------------------
		public void TakeItem(string itemId, int amount = 1, string why = "")
		{
			// The id is checked against the store catalog before anything is taken.
			Soomla.Store.VirtualItem vi = Soomla.Store.StoreInfo.GetItemByItemId(itemId);
			if (vi != null)
			{
				Soomla.Store.StoreInventory.TakeItem(itemId, amount);
			}
		}

		//---------------------------------------------------------------------------
		public bool CanAffordItem(Soomla.Store.VirtualGood vg)
		{
			// Real-money goods always count as affordable, and a virtual price of 0 returns true
			// without reading any balance.
			if (vg.PurchaseType is Soomla.Store.PurchaseWithMarket)
			{
				return true;
			}

			int cost = ((Soomla.Store.PurchaseWithVirtualItem)vg.PurchaseType).Amount;
			if (cost == 0)
			{
				return true;
			}

			string currency = ((Soomla.Store.PurchaseWithVirtualItem)vg.PurchaseType).TargetItemId;

			int balance = GetItemBalance(currency);
			// Example: a cost of 500 is affordable with a balance of 500 but not with 499.
			if (balance >= cost)
			{
				return true;
			}

			return false;
		}

		//---------------------------------------------------------------------------
		public bool CanAffordItem(Soomla.Store.VirtualCurrencyPack cp)
		{
			//Currency packs are always the real thing!
			return true;
		}

		//---------------------------------------------------------------------------
		public bool CanAffordItem(string currencyId, int amountNeeded)
		{
			// The balance must be at least amountNeeded, so an amountNeeded of 0 passes for any
			// non-negative balance.
			int balance = GetItemBalance( currencyId );
			if( balance >= amountNeeded )
			{
				return true;
			}

			return false;
		}

		//---------------------------------------------------------------------------
		public int GetItemBalance(Soomla.Store.VirtualGood vg)
		{
			// A null good gives 0 rather than throwing.
			if (vg != null)
			{
				return GetItemBalance(vg.ItemId);
			}

			return 0;
		}

		//---------------------------------------------------------------------------
		public int GetItemBalance(string itemId)
		{
			return Soomla.Store.StoreInventory.GetItemBalance(itemId);
		}

		//---------------------------------------------------------------------------
		public void UpgradeVirtualGoodToLevel(string itemId, int level, bool forFree, string why)
		{
			Soomla.Store.VirtualItem vg = Soomla.Store.StoreInfo.GetItemByItemId(itemId);

			// A good with zero balance is granted first through GiveItemForFree, which also raises
			// OnGiveItemForFree with why.
			if (Soomla.Store.StoreInventory.GetItemBalance(itemId) == 0)
			{
				GiveItemForFree(itemId, 1, why);
			}

			// The first upgrade to give is the one after the current upgrade, or the chain's first
			// upgrade when none is owned. When the current upgrade is already the last, nothing
			// more is given.
			Soomla.Store.UpgradeVG uVG = Soomla.Store.VirtualGoodsStorage.GetCurrentUpgrade((Soomla.Store.VirtualGood)vg);
			if (uVG == null)
			{
				// No current upgrade, get first upgrade
				uVG = Soomla.Store.StoreInfo.GetFirstUpgradeForVirtualGood(itemId);
			}
			else
			{
				string nextUpgradeKey = uVG.NextItemId;
				if (string.IsNullOrEmpty(nextUpgradeKey))
				{
					// Seems to be no more.....
					uVG = null;
				}
				else
				{
					// Get next upgrade, if any
					uVG = (Soomla.Store.UpgradeVG)Soomla.Store.StoreInfo.GetItemByItemId(nextUpgradeKey);
				}
			}

			if (uVG == null)
			{
				return;
			}

			// Give all remaining levels up to the specified level
			int currLevel = Soomla.Store.StoreInventory.GetGoodUpgradeLevel(itemId);
			// currLevel is read once and then counted locally. Trace: with chain U1 -> U2 -> U3 ->
			// U4, current U1 at level 1 and target 3, U2 is given (level 2), then U3 (level 3),
			// and U4 is not given. A target at or below the current level gives nothing.
			while (currLevel < level)
			{
				uVG.Give(1);

				string nextUpgradeKey = uVG.NextItemId;
				if (string.IsNullOrEmpty(nextUpgradeKey))
				{
					// Seems to be no more.....
					break;
				}

				// Get next upgrade, if any
				uVG = (Soomla.Store.UpgradeVG)Soomla.Store.StoreInfo.GetItemByItemId(nextUpgradeKey);

				currLevel++;
			}

			return;
		}

		//---------------------------------------------------------------------------
		public void FullyUpgradeVirtualGood(string itemId, bool forFree)
		{
			Soomla.Store.VirtualItem vg = Soomla.Store.StoreInfo.GetItemByItemId(itemId);

			if (Soomla.Store.StoreInventory.GetItemBalance(itemId) == 0)
			{
				// Unlike UpgradeVirtualGoodToLevel, a missing base good is granted directly
				// through StoreInventory, so no OnGiveItemForFree event is raised.
				Soomla.Store.StoreInventory.GiveItem(itemId, 1);
			}

			// The loop starts from the current upgrade itself, or from the first upgrade when none
			// is owned. It gives that upgrade and each following one until NextItemId is empty.
			Soomla.Store.UpgradeVG uVG = Soomla.Store.VirtualGoodsStorage.GetCurrentUpgrade((Soomla.Store.VirtualGood)vg);
			if (uVG == null)
			{
				// No current upgrade, get first upgrade
				uVG = Soomla.Store.StoreInfo.GetFirstUpgradeForVirtualGood(itemId);
			}

			if (uVG == null)
			{
				return;
			}

			// Give all remaining levels
			while (true)
			{
				uVG.Give(1);

				string nextUpgradeKey = uVG.NextItemId;
				if (string.IsNullOrEmpty(nextUpgradeKey))
				{
					// Seems to be no more.....
					break;
				}

				// Get next upgrade, if any
				uVG = (Soomla.Store.UpgradeVG)Soomla.Store.StoreInfo.GetItemByItemId(nextUpgradeKey);
			}

			return;
		}

		//---------------------------------------------------------------------------
		public string GetVirtualGoodCurrentUpgrade(string goodItemId)
		{
			return Soomla.Store.StoreInventory.GetGoodCurrentUpgrade(goodItemId);
		}

		//---------------------------------------------------------------------------
		public int GetVirtualGoodUpgradeLevel(string goodItemId)
		{
			return Soomla.Store.StoreInventory.GetGoodUpgradeLevel(goodItemId);
		}

		//---------------------------------------------------------------------------
		public bool IsVirtualGoodFullyUpgraded(string goodItemId)
		{
			// A good with no current upgrade is reported as not fully upgraded. Otherwise it is
			// fully upgraded when its current upgrade has no NextItemId.
			string uVGID = Soomla.Store.StoreInventory.GetGoodCurrentUpgrade(goodItemId);
			if( string.IsNullOrEmpty( uVGID ) )
			{
				return false;
			}

			Soomla.Store.UpgradeVG uVG = (Soomla.Store.UpgradeVG)Soomla.Store.StoreInfo.GetItemByItemId( uVGID );
			if( uVG != null )
			{
				return string.IsNullOrEmpty( uVG.NextItemId );
			}

			return false;
		}

		//---------------------------------------------------------------------------
		public bool IsEquipped(string itemId)
		{
			return Soomla.Store.StoreInventory.IsVirtualGoodEquipped(itemId);
		}

		//---------------------------------------------------------------------------
		public string GetEquippedItem(string categoryName)
		{
			List<Soomla.Store.VirtualCategory> categories = Soomla.Store.StoreInfo.Categories;
			int numCats = categories.Count;

			for (int i = 0; i < numCats; i++)
			{
				// Categories are matched by case-sensitive name, and the first match decides. An
				// unknown category, or one with nothing equipped, gives an empty string.
				if (string.Compare(categoryName, categories[i].Name) == 0)
				{
					Soomla.Store.EquippableVG equippedItem = Soomla.Store.StoreInventory.GetEquippedVirtualGood(categories[i]);
					if (equippedItem == null)
					{
						return string.Empty;
					}

					return equippedItem.ItemId;
				}
			}

			return string.Empty;
		}

		//---------------------------------------------------------------------------
		public int GetNumberOfItemsInCategory(string categoryName, bool ownedOnly = true, bool totalNumberOfItemsOwned = false)
		{
			List<Soomla.Store.VirtualCategory> categories = Soomla.Store.StoreInfo.Categories;
			int numCats = categories.Count;

			for (int i = 0; i < numCats; i++)
			{
				if (string.Compare(categoryName, categories[i].Name) == 0)
				{
					List<string> goodIDsInCat = categories[i].GoodItemIds;
					// With ownedOnly false, the size of the category is returned and
					// totalNumberOfItemsOwned is ignored.
					if (!ownedOnly)
					{
						return goodIDsInCat.Count;
					}

					int numGoodsInCat = goodIDsInCat.Count;
					int numOwned = 0; // count how many we own, based on ownedOnly parameter and totalNumberOfItemsOwned
					int numOwnedTotal = 0;

					// Example: balances 0, 2 and 5 give 2 goods owned, or 7 in total when
					// totalNumberOfItemsOwned is true.
					for (int j = 0; j < numGoodsInCat; j++)
					{
						int numItemsOwned = GetItemBalance(goodIDsInCat[j]);
						if (numItemsOwned > 0)
						{
							numOwned++;
							numOwnedTotal += numItemsOwned;
						}
					}

					if (totalNumberOfItemsOwned)
					{
						return numOwnedTotal;
					}
					return numOwned;
				}
			}

			return 0;
		}

		//---------------------------------------------------------------------------
		private class sPurchaseItem
		{
			/// <summary>
			/// One static instance (m_PurchaseItem) tracks the only purchase in flight: the item
			/// id, its state and the caller's callbacks. It reaches the manager through
			/// Main.FatStoreManager.
			/// </summary>
			public string m_ItemID 			= string.Empty;
			public ePurchaseState m_PurchaseState;
			/// <summary>
			/// Chooses between ShowWaitPopup and raising OnStartMarketPurchase alone when the
			/// purchase starts.
			/// </summary>
			public bool m_ShowWaitPanel;
			public StartPurchaseCallback m_StartCallback;
			public SuccessfulPurchaseCallback m_SuccessfulCallback;
			public FailedPurchaseCallback m_FailedCallback;

			public sPurchaseItem ()
			{
			}

			public void Setup(string itemId, ePurchaseState state, bool showWait, StartPurchaseCallback start = null, SuccessfulPurchaseCallback success = null, FailedPurchaseCallback failed = null)
			{
				m_ItemID = itemId;
				m_PurchaseState = state;
				m_ShowWaitPanel = showWait;
				m_StartCallback = start;
				m_SuccessfulCallback = success;
				m_FailedCallback = failed;
			}

			public void ResetToDefault()
			{
				m_ItemID = string.Empty;
				m_PurchaseState = ePurchaseState.STATE_NONE;
				m_ShowWaitPanel = false;
				m_StartCallback = null;
				m_SuccessfulCallback = null;
				m_FailedCallback = null;
			}

			public void OnPurchaseStarted()
			{
				// The start callback runs before the state turns to waiting and before the wait
				// page is shown or the event is raised.
				if (m_StartCallback != null)
				{
					m_StartCallback();
				}

				m_PurchaseState = ePurchaseState.STATE_WAITING_FOR_COMPLETION;
				if (m_ShowWaitPanel)
				{
					Main.FatStoreManager.ShowWaitPopup();
				}
				else
				{
					//This is necessary for people relying on specific purchase events to register captured item ID's at a lower level..
					OnStartMarketPurchase();
				}

				return;
			}

			public void OnPurchaseSuccess()
			{
				// The wait page is closed and OnEndMarketPurchase is raised even when no page was
				// shown.
				Main.FatStoreManager.CloseWaitPopup();

				if (m_SuccessfulCallback != null)
				{
					m_SuccessfulCallback(m_ItemID);
				}

				// STATE_COMPLETED is overwritten by ResetToDefault straight after, so no other
				// code sees it set.
				m_PurchaseState = ePurchaseState.STATE_COMPLETED;

				// Resetting clears the callbacks and returns the state to STATE_NONE, so a
				// repeated ProcessPurchase result is ignored and each callback runs at most once.
				ResetToDefault();

				return;
			}

			public void OnPurchaseFailed()
			{
				Main.FatStoreManager.CloseWaitPopup();

				if (m_FailedCallback != null)
				{
					m_FailedCallback();
				}

				// Unlike success, failure also clears m_LastAttemptedPurchase, so a new purchase
				// can start at once without waiting for a Soomla event.
				Main.FatStoreManager.PurchaseHandled(m_ItemID);

				m_PurchaseState = ePurchaseState.STATE_ERROR;

				ResetToDefault();
				return;
			}
		}
	}
}
