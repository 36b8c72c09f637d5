/*
 * The icons of one store currency in three sizes, listed on cFatStoreManager.m_CurrencyIcons and
 * looked up by the currency's name.
 */
using UnityEngine;
using ElneRex.Store;

[System.Serializable]
public class cCurrencyIcons
{
    public string m_CurrencyName = string.Empty;
    public Texture2D m_IconSmall;
    public Texture2D m_IconMedium;
    public Texture2D m_IconLarge;

    public string GetCurrencyName()
    {
        return m_CurrencyName;
    }

    /// <summary>
    /// Maps the requested size to one of the three getters; the default branch means any size other
    /// than small or medium, not only the large one, gets the large icon.
    /// </summary>
    public Texture2D GetCurrencyIcon(cFatStoreManager.eCurrencyIconSizes size)
    {
        switch (size)
        {
            case cFatStoreManager.eCurrencyIconSizes.CURRENCY_ICON_SMALL:
                return GetIconSmall();
            case cFatStoreManager.eCurrencyIconSizes.CURRENCY_ICON_MEDIUM:
                return GetIconMedium();
            default:
                return GetIconLarge();
        }
    }

    /// <summary>
    /// Each getter returns its field as it is, so a size left unassigned gives null rather than
    /// falling back to another size.
    /// </summary>
    public Texture2D GetIconSmall()
    {
        return m_IconSmall;
    }

    public Texture2D GetIconMedium()
    {
        return m_IconMedium;
    }

    public Texture2D GetIconLarge()
    {
        return m_IconLarge;
    }
}
