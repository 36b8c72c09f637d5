/*
 * The free-to-play settings: energy (pips at first boot, the limit, the time for one pip to come
 * back) and how many visits to the traits screen come between two interstitials. The visit
 * counter is kept in PlayerPrefs.
 */
using System;
using UnityEngine;

[Serializable]
public class cFreemiumGameConfig
{
    const string PREFS_KEY_TRAITS_VISITS = "prefs_key_traits_interstitial_visits";

    // Negative: the first boot fills the energy to the limit.
    public int m_nFirstBootEnergy = -1;
    public int m_nEnergyLimit = 5;
    public int m_nEnergyRegenSeconds = 900;

    public int m_nTraitsVisitsBetweenInterstitials = 3;

    int m_nTraitsVisits = 0;

    public int m_nTraitsInterstitialVisitCounter
    {
        get { return m_nTraitsVisits; }
        set
        {
            m_nTraitsVisits = value;
            PlayerPrefs.SetInt(PREFS_KEY_TRAITS_VISITS, value);
        }
    }

    public void LoadFromSaveData()
    {
        m_nTraitsVisits = PlayerPrefs.GetInt(PREFS_KEY_TRAITS_VISITS, 0);
    }

    /// <summary>
    /// True once enough visits to the traits screen have added up and interstitials are allowed
    /// (enough runs, no No Ads, no block time).
    /// </summary>
    public bool ShouldShowInterstitial()
    {
        return m_nTraitsVisits >= m_nTraitsVisitsBetweenInterstitials && Main.GameManager.ShouldShowAdverts();
    }
}
