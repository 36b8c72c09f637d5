/*
 * Shows the player's coin balance. It registers with the UI manager when its page is created, so
 * the manager can refresh every coin display at once: RefreshWithoutDelay redraws now,
 * RefreshAfterPurchase redraws after a short pause so the purchase animation is seen first (also at
 * the end of each store purchase).
 */
using System.Collections;
using UnityEngine;
using TMPro;
using ElneRex.Store;

public class cCoinsDisplay : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_CoinsText;
    public float m_fPurchaseRefreshDelay = 0.5f;

    bool m_bRegistered = false;

    public void OnAwake()
    {
        Register();
    }

    void Awake()
    {
        // Displays that are not on a page register here instead.
        Register();
    }

    void Register()
    {
        if (!m_bRegistered)
        {
            m_bRegistered = true;
            Main.UIManager.RegisterCoinsDisplay(this);
            // A store purchase (a coin pack) ends here; its coins arrive just after.
            cFatStoreManager.OnEndMarketPurchase += RefreshAfterPurchase;
        }
    }

    void OnDestroy()
    {
        cFatStoreManager.OnEndMarketPurchase -= RefreshAfterPurchase;
    }

    void OnEnable()
    {
        RefreshWithoutDelay();
    }

    public void RefreshWithoutDelay()
    {
        int nCoins = Main.FatStoreManager != null ? Main.FatStoreManager.GetItemBalance(FatStore.COINS_CURRENCY_ITEM_ID) : 0;
        cGlobalData.SetFormattedNumber(m_CoinsText, nCoins);
    }

    public void RefreshAfterPurchase()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(RefreshAfterDelay());
        }
        else
        {
            RefreshWithoutDelay();
        }
    }

    IEnumerator RefreshAfterDelay()
    {
        yield return new WaitForSeconds(m_fPurchaseRefreshDelay);
        RefreshWithoutDelay();
    }
}
