/*
 * Drives one store entry in the UI. When its Button is clicked it buys the Soomla item named by
 * m_SoomlaItemID, and it fills the name, description, price and sale, best-value and best-seller
 * badges from cFatStoreManager and the tweakables manager. Text is refreshed on enable, after
 * every finished market-item refresh and after each purchase result. Nothing is written until
 * Soomla is initialised. Subclasses react to purchase results through the two virtual After_
 * methods.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

using System.Collections.Generic;

using Soomla;
using Soomla.Store;

using I2.Loc;

namespace ElneRex.Store
{
    public class cStoreItemIAP : MonoBehaviour, IAwake
    {
        [Header( "UI" )]
        public TextMeshProUGUI          m_ItemName                  = null;
        public TextMeshProUGUI          m_ItemDescription           = null;
        public TextMeshProUGUI          m_ItemPrice                 = null;

        public GameObject               m_SaleIcon                  = null;
        public TextMeshPro              m_SaleText                  = null;


        public GameObject               m_BestValueIcon             = null;
        public GameObject               m_BestSellerIcon            = null;


        [Header( "Soomla" )]
        public string                   m_SoomlaItemID              = string.Empty;


        [Header( "Translations" )]
        public bool                     m_TranslateName             = true;
        public bool                     m_TranslateDescription      = true;


        // INITIALISATION //
        private void Awake()
        {
            // The click is wired in code, so the Button needs no inspector binding. Without a
            // Button the entry logs an error and clicking it does nothing.
            Button btn                                              = GetComponent<Button>();
            if( btn )
            {
                btn.onClick.AddListener( PurchaseItem );
            }
            else
            {
                Debug.LogError( "Missing button component on " + gameObject.name, gameObject );
            }
        }

        public void OnAwake()
        {
            // This subscription is made in OnAwake, not Awake, so it only exists once whatever
            // drives IAwake has called this object.
            StoreEvents.OnMarketItemsRefreshFinished            += OnRefreshMarketItemDetails;
        }

        // UPDATE //
        private void OnEnable()
        {
            Refresh();
        }

        public void ButtonPressed()
        {
            PurchaseItem();
        }

        // CALLBACKS //
        private void OnRefreshMarketItemDetails( List<MarketItem> items )
        {
            Refresh();
        }

        // COMMANDS //
        public void Refresh()
        {
            UpdateTextFields();
        }

        public virtual void PurchaseItem()
        {
            // The manager calls back on start, success with the item id, or failure. Both results
            // end in Refresh.
            Main.FatStoreManager.StartPurchaseItem( m_SoomlaItemID, true
                , OnPurchaseStart
                , OnPurchaseSuccess
                , OnPurchaseFailed
            );
        }

        public void OnPurchaseStart()
        {
        }

        public void OnPurchaseSuccess( string itemID )
        {
            // The subclass hook runs before Refresh, so it still sees the text from before the
            // purchase.
            After_PurchaseSuccess();
            Refresh();
        }

        public void OnPurchaseFailed()
        {
            After_PurchaseFailed();
            Refresh();
        }

        private void UpdateTextFields()
        {
            cFatStoreManager fatStore                               = Main.FatStoreManager;
            // An entry with no item id, or one shown before the manager exists or before Soomla is
            // initialised, keeps its existing text. The refresh event later fills it in.
            if( fatStore == null || string.IsNullOrEmpty( m_SoomlaItemID ) )
                return;

            if( fatStore.HasSoomlaBeenInitialised() == false )
                return;


            if( m_ItemName )
            {
                m_ItemName.SetText( fatStore.GetItemName( m_SoomlaItemID, m_TranslateName ) );
            }

            if( m_ItemDescription )
            {
                m_ItemDescription.SetText( fatStore.GetItemDescription( m_SoomlaItemID, m_TranslateDescription ) );
            }

            if( m_ItemPrice )
            {
                m_ItemPrice.SetText( fatStore.GetItemCost( m_SoomlaItemID ) );
            }

            if( m_SaleIcon != null )
            {
                // IsItemOnSale returns a percentage. Zero or less hides the badge, and m_SaleText
                // must be set whenever m_SaleIcon is, because it is always formatted with that
                // value.
                int salePercentage                                  = (Main.TweakablesManager.IsItemOnSale( m_SoomlaItemID ));
                m_SaleIcon.SetActive( salePercentage > 0 );
                m_SaleText.SetText( ScriptLocalization.UI_CoinStoreScreen.PercentageOff, salePercentage );
            }

            if( m_BestValueIcon != null )
            {
                m_BestValueIcon.SetActive( Main.TweakablesManager.IsBestValueItem( m_SoomlaItemID ) );
            }

            if( m_BestSellerIcon != null )
            {
                m_BestSellerIcon.SetActive( Main.TweakablesManager.IsBestSellerItem( m_SoomlaItemID ) );
            }
        }

        protected virtual void After_PurchaseSuccess()
        {
        }

        protected virtual void After_PurchaseFailed()
        {
        }
    }
}
