/*
 * Defines the game's Soomla store catalogue: two virtual currencies, five coin packs sold through
 * the app market, single-use, lifetime and equippable goods, and six categories that group them by
 * item id. Each item is a public static field built when the class loads. The four Get methods of
 * IStoreAssets give Soomla arrays that hold those same instances, so adding an item means
 * declaring its field and also listing it in the matching Get array. Item ids are the keys Soomla
 * uses for balances, purchases and categories, and product ids are the market identifiers carried
 * by MarketItem. Other code refers to items by these id strings, and cTapesDisplay uses the key
 * currency's literal instead of its constant.
 */
using Soomla.Store;

namespace ElneRex.Store
{
    /// <summary>
    /// Implements IStoreAssets, the object Soomla reads to learn the catalogue. The class keeps no
    /// instance state, so every instance returns the same static items.
    /// </summary>
    public class FatStore : IStoreAssets
    {
        /// <summary>
        /// Item id of the coin currency. All five coin packs name this id as the currency they
        /// credit, and using the constant keeps them in step if it is renamed.
        /// </summary>
        public const string COINS_CURRENCY_ITEM_ID                          = "currency_coins";
        /// <summary>
        /// The coin currency has an empty description. "Coins" is the display name Soomla keeps for
        /// it.
        /// </summary>
        public static VirtualCurrency COINS_CURRENCY                        = new VirtualCurrency(      "Coins"
                                                                                            ,string.Empty                                               /* description */
                                                                                            ,COINS_CURRENCY_ITEM_ID                                     /* item id */
                                                                                        );

        /// <summary>
        /// Item id of the key currency that pays for the door good. cTapesDisplay reads and changes
        /// this balance through its own copy of this exact string, so any change here must be made
        /// there too or the key display and limits will act on a different id.
        /// </summary>
        public const string LOCKER_KEYS_CURRENCY_ITEM_ID                    = "currency_lcoker_keys";
        /// <summary>
        /// No currency pack in this class credits Locker Keys. Its balance is spent by the door
        /// good and otherwise granted or taken by other code, such as the cTapesDisplay helpers.
        /// </summary>
        public static VirtualCurrency LOCKER_KEYS_CURRENCY                  = new VirtualCurrency(      "Locker Keys"
                                                                                            ,string.Empty                                               /* description */
                                                                                            ,LOCKER_KEYS_CURRENCY_ITEM_ID                               /* item id */
                                                                                        );

        /// <summary>
        /// For every coin pack the Soomla item id and the market product id are the same string.
        /// They are still two constants because Soomla tracks the item by item id, while MarketItem
        /// carries the identifier the app market knows.
        /// </summary>
        public const string COIN_PACK_SMALL_ITEM_ID                         = "btemplate_coinpacksmall";
        public const string COIN_PACK_SMALL_PRODUCT_ID                      = "btemplate_coinpacksmall";
        /// <summary>
        /// Small pack: a completed market purchase of product btemplate_coinpacksmall adds 20 to
        /// the coin balance. The first argument is the pack's name and only repeats the amount as
        /// text.
        /// </summary>
        public static VirtualCurrencyPack COIN_PACK_SMALL_GOOD              = new VirtualCurrencyPack(  "20"
                                                                                            , string.Empty                                              /* description */
                                                                                            , COIN_PACK_SMALL_ITEM_ID                                   /* id */
                                                                                            , 20                                                        /* number of currencies in the pack (please remember to enter the same in consumable) */
                                                                                            , COINS_CURRENCY_ITEM_ID                                    /* the currency associated with this pack */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    COIN_PACK_SMALL_PRODUCT_ID
                                                                                                    ,1.99
                                                                                                )
                                                                                            )
                                                                                        );

        /// <summary>
        /// Medium pack ids follow the same rule as the small pack: item id and product id are
        /// equal.
        /// </summary>
        public const string COIN_PACK_MEDIUM_ITEM_ID                        = "btemplate_coinpackmedium";
        public const string COIN_PACK_MEDIUM_PRODUCT_ID                     = "btemplate_coinpackmedium";
        /// <summary>
        /// Each purchase adds 95 coins. The name string and the amount argument are separate
        /// literals, so editing one means editing the other by hand.
        /// </summary>
        public static VirtualCurrencyPack COIN_PACK_MEDIUM_GOOD             = new VirtualCurrencyPack(  "95"
                                                                                            , string.Empty                                              /* description */
                                                                                            , COIN_PACK_MEDIUM_ITEM_ID                                  /* id */
                                                                                            , 95                                                        /* number of currencies in the pack (please remember to enter the same in consumable) */
                                                                                            , COINS_CURRENCY_ITEM_ID                                    /* the currency associated with this pack */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    COIN_PACK_MEDIUM_PRODUCT_ID
                                                                                                    ,1.99
                                                                                                )
                                                                                            )
                                                                                        );

        /// <summary>
        /// Large pack ids, equal for Soomla and the market.
        /// </summary>
        public const string COIN_PACK_LARGE_ITEM_ID                         = "btemplate_coinpacklarge";
        public const string COIN_PACK_LARGE_PRODUCT_ID                      = "btemplate_coinpacklarge";
        /// <summary>
        /// Each purchase adds 195 coins to the coin currency. The name "195" mirrors the amount and
        /// is not derived from it.
        /// </summary>
        public static VirtualCurrencyPack COIN_PACK_LARGE_GOOD              = new VirtualCurrencyPack(  "195"
                                                                                            , string.Empty                                              /* description */
                                                                                            , COIN_PACK_LARGE_ITEM_ID                                   /* id */
                                                                                            , 195                                                       /* number of currencies in the pack (please remember to enter the same in consumable) */
                                                                                            , COINS_CURRENCY_ITEM_ID                                    /* the currency associated with this pack */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    COIN_PACK_LARGE_PRODUCT_ID
                                                                                                    ,1.99
                                                                                                )
                                                                                            )
                                                                                        );

        /// <summary>
        /// Huge pack ids, equal for Soomla and the market.
        /// </summary>
        public const string COIN_PACK_HUGE_ITEM_ID                          = "btemplate_coinpackhuge";
        public const string COIN_PACK_HUGE_PRODUCT_ID                       = "btemplate_coinpackhuge";
        /// <summary>
        /// Each purchase adds 475 coins. The structure is identical to the smaller packs: only ids,
        /// name and amount change.
        /// </summary>
        public static VirtualCurrencyPack COIN_PACK_HUGE_GOOD               = new VirtualCurrencyPack(  "475"
                                                                                            , string.Empty                                              /* description */
                                                                                            , COIN_PACK_HUGE_ITEM_ID                                    /* id */
                                                                                            , 475                                                       /* number of currencies in the pack (please remember to enter the same in consumable) */
                                                                                            , COINS_CURRENCY_ITEM_ID                                    /* the currency associated with this pack */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    COIN_PACK_HUGE_PRODUCT_ID
                                                                                                    ,1.99
                                                                                                )
                                                                                            )
                                                                                        );

        /// <summary>
        /// Humongous pack ids, equal for Soomla and the market.
        /// </summary>
        public const string COIN_PACK_HUMONGOUS_ITEM_ID                     = "btemplate_coinpackhumongous";
        public const string COIN_PACK_HUMONGOUS_PRODUCT_ID                  = "btemplate_coinpackhumongous";
        /// <summary>
        /// Largest pack: each purchase adds 1000 coins. As with the others, the name text and the
        /// amount must be kept equal by hand.
        /// </summary>
        public static VirtualCurrencyPack COIN_PACK_HUMONGOUS_GOOD          = new VirtualCurrencyPack(  "1000"
                                                                                            , string.Empty                                              /* description */
                                                                                            , COIN_PACK_HUMONGOUS_ITEM_ID                               /* id */
                                                                                            , 1000                                                      /* number of currencies in the pack (please remember to enter the same in consumable) */
                                                                                            , COINS_CURRENCY_ITEM_ID                                    /* the currency associated with this pack */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    COIN_PACK_HUMONGOUS_PRODUCT_ID
                                                                                                    ,1.99
                                                                                                )
                                                                                            )
                                                                                        );


        /// <summary>
        /// Item id of the door good. DOORS_CATEGORY lists it under this id.
        /// </summary>
        public const string DOOR_OPEN_01_ITEM_ID                             = "door_open_01";
        /// <summary>
        /// A SingleUseVG can be bought again and again, and each purchase adds one to its own
        /// balance. This one is paid with 1 unit of the Locker Keys currency rather than real
        /// money, so each door purchase lowers the key balance by one.
        /// </summary>
        public static VirtualGood DOOR_OPEN_01_GOOD                          = new SingleUseVG(      "Door Open"
                                                                                            , "Open a Door"                                             /* description */
                                                                                            , DOOR_OPEN_01_ITEM_ID                                      /* item id */
                                                                                            , new PurchaseWithVirtualItem(
                                                                                                LOCKER_KEYS_CURRENCY_ITEM_ID                            /* the item_id of the item you want to use as the currency */
                                                                                                , 1                                                     /* the amount of the currency that the user will be charged with */
                                                                                            )
                                                                                        );


        /// <summary>
        /// Remove-ads ids. Item id and product id are the same string, and the product id must
        /// match the product set up in the app market.
        /// </summary>
        public const string REMOVE_ADVERTS_01_ITEM_ID                       = "mlpff_noads";
        public const string REMOVE_ADVERTS_01_PRODUCT_ID                    = "mlpff_noads";
        /// <summary>
        /// A LifetimeVG is bought once and then stays owned, so code can treat a positive balance
        /// for this item id as ownership. It is bought through the market at the listed 2.99.
        /// </summary>
        public static VirtualGood REMOVE_ADVERTS_01_GOOD                    = new LifetimeVG(       "Remove Ads"
                                                                                            , "Remove Ads Forever!"                                     /* description */
                                                                                            , REMOVE_ADVERTS_01_ITEM_ID                                 /* item id */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    REMOVE_ADVERTS_01_PRODUCT_ID
                                                                                                    ,2.99
                                                                                                )
                                                                                            )
                                                                                        );

        /// <summary>
        /// Unlimited-energy ids, equal for Soomla and the market. FREEMIUM_CATEGORY lists this item
        /// id.
        /// </summary>
        public const string UNLIMITED_ENERGY_ITEM_ID                        = "mlpff_energy";
        public const string UNLIMITED_ENERGY_PRODUCT_ID                     = "mlpff_energy";
        /// <summary>
        /// Lifetime market item, owned permanently after one purchase, priced at 2.99 in its
        /// MarketItem.
        /// </summary>
        public static VirtualGood UNLIMITED_ENERGY_GOOD                     = new LifetimeVG(       "Unlimited Energy"
                                                                                            , "No Energy Restrictions Forever!"                         /* description */
                                                                                            , UNLIMITED_ENERGY_ITEM_ID                                  /* item id */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    UNLIMITED_ENERGY_PRODUCT_ID
                                                                                                    ,2.99
                                                                                                )
                                                                                            )
                                                                                        );

        /// <summary>
        /// Combo pack ids, equal for Soomla and the market.
        /// </summary>
        public const string COMBO_PACK_ITEM_ID                              = "mlpff_combo";
        public const string COMBO_PACK_PRODUCT_ID                           = "mlpff_combo";
        /// <summary>
        /// Nothing in this declaration links the combo to the remove-ads or unlimited-energy items.
        /// It is a separate id with its own balance, so whatever code grants or checks those
        /// features has to handle this id separately.
        /// </summary>
        public static VirtualGood COMBO_GOOD                                = new LifetimeVG(       "Combo Pack"
                                                                                            , "Remove Ads & Unlimited Energy."                          /* description */
                                                                                            , COMBO_PACK_ITEM_ID                                        /* item id */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    COMBO_PACK_PRODUCT_ID
                                                                                                    ,3.99
                                                                                                )
                                                                                            )
                                                                                        );

        /// <summary>
        /// Unlike the other market items, the coin doubler's item id and product id differ.
        /// Ownership is stored under coin_doubler_01, while the market sells btemplate_coindoubler,
        /// and purchase callbacks in StoreEventHandler report the item id.
        /// </summary>
        public const string COIN_DOUBLER_01_ITEM_ID                         = "coin_doubler_01";
        public const string COIN_DOUBLER_01_PRODUCT_ID                      = "btemplate_coindoubler";
        /// <summary>
        /// Lifetime good sold through the market at 1.99. It is the only entry of DEALS_CATEGORY.
        /// </summary>
        public static VirtualGood DEAL_PACK_COIN_DOUBLER_GOOD               = new LifetimeVG(       "Coin Doubler"
                                                                                            ,"Coin Doubler"                                             /* description */
                                                                                            ,COIN_DOUBLER_01_ITEM_ID                                    /* item id */
                                                                                            , new PurchaseWithMarket(
                                                                                                new MarketItem(
                                                                                                    COIN_DOUBLER_01_PRODUCT_ID
                                                                                                    ,1.99
                                                                                                )
                                                                                            )
                                                                                        );


        /// <summary>
        /// Character template ids, equal strings. The product id constant is used below as the id
        /// of the paying item, not for a MarketItem.
        /// </summary>
        public const string CHARACTER_TEMPLATE_ITEM_ID                      = "template_character";
        public const string CHARACTER_TEMPLATE_PRODUCT_ID                   = "template_character";
        /// <summary>
        /// The CATEGORY equipping model lets only one good of its category be equipped at a time,
        /// so equipping another good from the same category unequips this one. The price is 0 units
        /// of the virtual item whose id is the template's product id string.
        /// </summary>
        public static EquippableVG CHARACTER_TEMPLATE                       = new EquippableVG( EquippableVG.EquippingModel.CATEGORY
                                                                                            , "#Template"                                               /* name */
                                                                                            , "Template"                                                /* description */
                                                                                            , CHARACTER_TEMPLATE_ITEM_ID                                /* item id */
                                                                                            , new PurchaseWithVirtualItem(
                                                                                                    CHARACTER_TEMPLATE_PRODUCT_ID
                                                                                                    ,0
                                                                                                )
                                                                                        );

        /// <summary>
        /// Categories group items for Soomla by item id. Each id listed must belong to an item
        /// returned by one of the Get methods. DEALS holds only the coin doubler.
        /// </summary>
        public static VirtualCategory DEALS_CATEGORY                        = new VirtualCategory(  "Deals"
                                                                                            , new System.Collections.Generic.List<string>(
                                                                                                new string[] {
                                                                                                    FatStore.COIN_DOUBLER_01_ITEM_ID
                                                                                                }
                                                                                            )
                                                                                        );

        /// <summary>
        /// Doors category, holding the single door good that is bought with a locker key.
        /// </summary>
        public static VirtualCategory DOORS_CATEGORY                        = new VirtualCategory(   "Doors"
                                                                                            , new System.Collections.Generic.List<string>(
                                                                                                new string[]
                                                                                                {
                                                                                                    FatStore.DOOR_OPEN_01_ITEM_ID
                                                                                                }
                                                                                            )
                                                                                        );

        /// <summary>
        /// Lists all five coin pack ids from smallest to largest. The trailing comma after the last
        /// id is allowed by C# and adds no element.
        /// </summary>
        public static VirtualCategory COINPACKS_CATEGORY                    = new VirtualCategory(   "Coin_Packs"
                                                                                            , new System.Collections.Generic.List<string>(
                                                                                                new string[] {
                                                                                                    COIN_PACK_SMALL_ITEM_ID,
                                                                                                    COIN_PACK_MEDIUM_ITEM_ID,
                                                                                                    COIN_PACK_LARGE_ITEM_ID,
                                                                                                    COIN_PACK_HUGE_ITEM_ID,
                                                                                                    COIN_PACK_HUMONGOUS_ITEM_ID,
                                                                                                }
                                                                                            )
                                                                                        );

        /// <summary>
        /// Adverts category, holding only the remove-ads lifetime item.
        /// </summary>
        public static VirtualCategory ADVERTS_CATEGORY                      = new VirtualCategory( "Adverts"
                                                                                            ,new System.Collections.Generic.List<string>(
                                                                                                new string[]
                                                                                                {
                                                                                                    FatStore.REMOVE_ADVERTS_01_ITEM_ID
                                                                                                }
                                                                                            )
                                                                                        );

        /// <summary>
        /// Characters category, holding the equippable template.
        /// </summary>
        public static VirtualCategory CHARACTERS_CATEGORY                   = new VirtualCategory( "Characters"
                                                                                            , new System.Collections.Generic.List<string>(
                                                                                                new string[]
                                                                                                {
                                                                                                    FatStore.CHARACTER_TEMPLATE_ITEM_ID
                                                                                                }
                                                                                            )
                                                                                        );

        /// <summary>
        /// Freemium category, holding the two lifetime feature items: unlimited energy and the
        /// combo pack.
        /// </summary>
        public static VirtualCategory FREEMIUM_CATEGORY                     = new VirtualCategory( "Freemium"
                                                                                            , new System.Collections.Generic.List<string>(
                                                                                                new string[]
                                                                                                {
                                                                                                    FatStore.UNLIMITED_ENERGY_ITEM_ID,
                                                                                                    FatStore.COMBO_PACK_ITEM_ID
                                                                                                }
                                                                                            )
                                                                                        );


        /// <summary>
        /// Version number of this asset set. Soomla uses it to tell whether its stored catalogue is
        /// out of date, so raise it whenever an item, price or category here changes.
        /// </summary>
        public int GetVersion()
        {
            // Any change to the declarations above should come with a new value here, such as
            // going from 14 to 15.
            return( 14 );
        }

        /// <summary>
        /// Returns a new array on each call, but its elements are the shared static instances, so a
        /// change made to an item object is seen by every caller.
        /// </summary>
        public VirtualCurrency[] GetCurrencies()
        {
            // Two currencies: coins, credited by the packs, and locker keys, spent by the door
            // good.
            return new VirtualCurrency[]
            {
                FatStore.COINS_CURRENCY,
                FatStore.LOCKER_KEYS_CURRENCY
            };
        }

        /// <summary>
        /// Returns every VirtualGood field declared above, six in all, including the equippable
        /// template. Currency packs are not goods and come from GetCurrencyPacks.
        /// </summary>
        public VirtualGood[] GetGoods()
        {
            // An item declared above but left out of this array is not registered as a good, even
            // if a category lists its id.
            return new VirtualGood[]
            {
                FatStore.DOOR_OPEN_01_GOOD,
                FatStore.REMOVE_ADVERTS_01_GOOD,
                FatStore.DEAL_PACK_COIN_DOUBLER_GOOD,
                FatStore.CHARACTER_TEMPLATE,
                FatStore.UNLIMITED_ENERGY_GOOD,
                FatStore.COMBO_GOOD
            };
        }

        /// <summary>
        /// Returns the five coin packs. Each one credits COINS_CURRENCY_ITEM_ID with its own
        /// amount.
        /// </summary>
        public VirtualCurrencyPack[] GetCurrencyPacks()
        {
            // The order matches the ids in COINPACKS_CATEGORY, from 20 up to 1000 coins. The
            // trailing comma adds no element.
            return new VirtualCurrencyPack[]
            {
                FatStore.COIN_PACK_SMALL_GOOD,
                FatStore.COIN_PACK_MEDIUM_GOOD,
                FatStore.COIN_PACK_LARGE_GOOD,
                FatStore.COIN_PACK_HUGE_GOOD,
                FatStore.COIN_PACK_HUMONGOUS_GOOD,
            };
        }

        /// <summary>
        /// Returns all six categories. Every good and pack returned above appears in exactly one of
        /// them.
        /// </summary>
        public VirtualCategory[] GetCategories()
        {
            // The freemium category holds two ids. Every other category holds one, except coin
            // packs, which holds five.
            return new VirtualCategory[]
            {
                FatStore.DEALS_CATEGORY,
                FatStore.DOORS_CATEGORY,
                FatStore.ADVERTS_CATEGORY,
                FatStore.CHARACTERS_CATEGORY,
                FatStore.COINPACKS_CATEGORY,
                FatStore.FREEMIUM_CATEGORY
            };
        }

    }
}
