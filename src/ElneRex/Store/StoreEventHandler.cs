/*
 * Connects Soomla's static store and profile events to the game's managers. The constructor
 * subscribes every handler, so an instance must exist before events can be handled. Each extra
 * instance adds another set of subscriptions and makes each handler run again. Completed purchases
 * and upgrades call ProcessPurchase with true and the item id, while a cancelled purchase or
 * unsupported billing calls it with false and an empty id. Events that change what the player owns
 * or has equipped request a database upload. Refresh, restore and initialisation events are passed
 * on to the store manager, and the profile handlers take no action.
 */
using UnityEngine;
using System.Collections.Generic;

using Soomla.Profile;
using Soomla.Store;

namespace ElneRex.Store
{
    public partial class StoreEventHandler
    {
        ///--- ---///
        public StoreEventHandler()
        {
            // The class never unsubscribes, so StoreEvents keeps this instance alive and calls it
            // for the rest of the run.
            StoreEvents.OnMarketPurchase                                += onMarketPurchase;
            StoreEvents.OnMarketRefund                                  += onMarketRefund;
            StoreEvents.OnItemPurchased                                 += onItemPurchased;
            StoreEvents.OnGoodEquipped                                  += onGoodEquipped;
            StoreEvents.OnGoodUnEquipped                                += onGoodUnequipped;
            StoreEvents.OnGoodUpgrade                                   += onGoodUpgrade;
            StoreEvents.OnBillingSupported                              += onBillingSupported;
            StoreEvents.OnBillingNotSupported                           += onBillingNotSupported;
            StoreEvents.OnMarketPurchaseStarted                         += onMarketPurchaseStarted;
            StoreEvents.OnItemPurchaseStarted                           += onItemPurchaseStarted;
            StoreEvents.OnUnexpectedStoreError                          += onUnexpectedStoreError;
            StoreEvents.OnCurrencyBalanceChanged                        += onCurrencyBalanceChanged;
            StoreEvents.OnGoodBalanceChanged                            += onGoodBalanceChanged;
            StoreEvents.OnMarketPurchaseCancelled                       += onMarketPurchaseCancelled;
            StoreEvents.OnRestoreTransactionsStarted                    += onRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished                   += onRestoreTransactionsFinished;
            StoreEvents.OnMarketItemsRefreshStarted                     += onMarketItemsRefreshStarted;
            StoreEvents.OnMarketItemsRefreshFailed                      += onMarketItemsRefreshFailed;
            StoreEvents.OnMarketItemsRefreshFinished                    += onMarketItemsRefreshFinished;
            StoreEvents.OnSoomlaStoreInitialized                        += onSoomlaStoreInitialized;
            StoreEvents.OnIabServiceStarted                             += onIabServiceStarted;
            StoreEvents.OnIabServiceStopped                             += onIabServiceStopped;

            // Profile events are wired the same way as store events, but the handlers below only
            // test the provider and do nothing.
            ProfileEvents.OnSoomlaProfileInitialized                    += onProfileInitComplete;
            ProfileEvents.OnLoginFinished                               += onLoginSuccess;
            ProfileEvents.OnLoginCancelled                              += onLoginCancelled;
            ProfileEvents.OnLoginFailed                                 += onLoginFailed;
            ProfileEvents.OnLogoutFinished                              += onLogoutSuccess;
            ProfileEvents.OnLogoutFailed                                += onLogoutFailed;
            ProfileEvents.OnSocialActionStarted                         += onSocialActionStarted;
            ProfileEvents.OnSocialActionFinished                        += onSocialActionFinished;
            ProfileEvents.OnSocialActionFailed                          += onSocialActionFailed;
            ProfileEvents.OnSocialActionCancelled                       += onSocialActionCancelled;
        }

        ///--- Callback Functions for Store ---///

        public void onMarketPurchase( PurchasableVirtualItem pvi, string purchaseToken, Dictionary<string,string> dict )
        {
            // Soomla reports the item id, not the market product id. For the coin doubler these
            // differ, so ProcessPurchase receives coin_doubler_01.
            Main.FatStoreManager.ProcessPurchase( true, pvi.ItemId );
        }

        public void onMarketRefund( PurchasableVirtualItem pvi ) { }

        public void onItemPurchased( PurchasableVirtualItem pvi, string payload )
        {
            // A purchase paid with virtual currency changes local balances. The manager reacts
            // first, and then the new state is queued for upload.
            Main.FatStoreManager.ProcessPurchase( true, pvi.ItemId );
            Main.SocialPlayerManager.RequestDatabaseUpload();
        }

        public void onGoodEquipped( EquippableVG good )
        {
            // The equipped state is part of what gets uploaded, so both equip and unequip request
            // an upload.
            Main.SocialPlayerManager.RequestDatabaseUpload();
        }

        public void onGoodUnequipped( EquippableVG good )
        {
            Main.SocialPlayerManager.RequestDatabaseUpload();
        }

        public void onGoodUpgrade( VirtualGood good, UpgradeVG currentUpgrade )
        {
            // Upgrades go through the same purchase path as a bought item, using the upgraded
            // good's id and not the upgrade's id.
            Main.FatStoreManager.ProcessPurchase( true, good.ItemId );
            Main.SocialPlayerManager.RequestDatabaseUpload();
        }

        public void onBillingSupported()
        {
        }

        public void onBillingNotSupported()
        {
            // Treated like a failed purchase: false with an empty id, so the manager receives no
            // item to act on.
            Main.FatStoreManager.ProcessPurchase( false, string.Empty );
        }

        public void onMarketPurchaseStarted( PurchasableVirtualItem pvi )
        {
        }

        public void onItemPurchaseStarted( PurchasableVirtualItem pvi )
        {
        }



        public void onMarketPurchaseCancelled( PurchasableVirtualItem pvi )
        {
            // A cancel follows the same failure path as unsupported billing.
            Main.FatStoreManager.ProcessPurchase( false, string.Empty );
        }

        public void onCurrencyBalanceChanged( VirtualCurrency virtualCurrency, int balance, int amountAdded )
        {
        }

        public void onGoodBalanceChanged( VirtualGood good, int balance, int amountAdded )
        {
            // Fires for any good's balance change, including grants and removals made outside a
            // purchase, so each change queues an upload.
            Main.SocialPlayerManager.RequestDatabaseUpload();
        }

        public void onRestoreTransactionsStarted()
        {
        }

        public void onRestoreTransactionsFinished( bool success )
        {
            // Only the success flag is passed on. The manager decides what to do and when to raise
            // OnEndMarketRestore.
            Main.FatStoreManager.RestorePurchasesComplete( success );
        }

        public void onMarketItemsRefreshStarted()
        {
            // The in-progress flag is set here and cleared by both the failed and the finished
            // handlers, so it does not stay set after either outcome.
            Main.FatStoreManager.SetMarketItemRefreshInProgress( true );
        }

        public void onMarketItemsRefreshFailed( string errorMessage )
        {
            Main.FatStoreManager.SetMarketItemRefreshInProgress( false );
        }

        public void onMarketItemsRefreshFinished( List<MarketItem> items )
        {
            // The manager is notified while the in-progress flag is still true, and the flag is
            // cleared afterwards. A failed refresh clears the flag without this notification.
            Main.FatStoreManager.MarketItemsHaveBeenRefreshed();
            Main.FatStoreManager.SetMarketItemRefreshInProgress( false );
        }

        public void onSoomlaStoreInitialized()
        {
            // UI such as cStoreItemIAP writes no text until the manager reports that Soomla is
            // initialised.
            Main.FatStoreManager.SoomlaHasBeenInitialised();
        }

        public void onIabServiceStarted( )
        {
        }

        public void onIabServiceStopped( )
        {
        }

        ///--- Callback functions for profile ---///

        public void onProfileInitComplete()
        {
        }

        public void onLoginSuccess( UserProfile userProfile, bool autoLogin, string payload )
        {
            // These provider checks have empty bodies, so login and logout results have no effect.
            if( userProfile.Provider == Provider.FACEBOOK )
            {
            }
        }

        public void onLoginCancelled( Provider provider, bool autoLogin, string payload )
        {
            if( provider == Provider.FACEBOOK )
            {
            }
        }

        public void onLoginFailed( Provider provider, string message, bool autoLogin, string payload )
        {
            if( provider == Provider.FACEBOOK )
            {
            }
        }

        public void onLogoutSuccess( Provider provider )
        {
            if( provider == Provider.FACEBOOK )
            {
            }
        }

        public void onLogoutFailed( Provider provider, string payload )
        {
            if( provider == Provider.FACEBOOK )
            {
            }
        }

        public void onSocialActionStarted( Provider provider, SocialActionType action, string msg )
        {
        }

        public void onSocialActionFinished( Provider provider, SocialActionType action, string msg )
        {
        }

        public void onSocialActionFailed( Provider provider, SocialActionType action, string msg, string msg2 )
        {
        }

        public void onSocialActionCancelled( Provider provider, SocialActionType action, string msg )
        {
        }
    }
}
