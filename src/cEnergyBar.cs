/*
 * An energy display: one icon per pip, the pip count, the time until the next pip and the
 * unlimited-energy badge. Every bar that is shown is refreshed by RefreshAll; when asked to check,
 * a bar whose pips went up plays its effect.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class cEnergyBar : MonoBehaviour
{
    public GameObject[] m_Pips = new GameObject[0];
    public TextMeshProUGUI m_PipsText;
    public TextMeshProUGUI m_TimerText;
    public GameObject m_UnlimitedHolder;
    public ParticleSystem m_IncreaseEffect;

    public string m_FullText = "FULL";

    static List<cEnergyBar> s_Bars = new List<cEnergyBar>();

    int m_nShownPips = -1;

    void OnEnable()
    {
        s_Bars.Add(this);
        Refresh(false);
    }

    void OnDisable()
    {
        s_Bars.Remove(this);
    }

    public static void RefreshAll(bool bCheckEnergyIncrease)
    {
        cEnergyBar[] bars = s_Bars.ToArray();
        for (int i = 0; i < bars.Length; i++)
        {
            bars[i].Refresh(bCheckEnergyIncrease);
        }
    }

    public void Refresh(bool bCheckEnergyIncrease)
    {
        cEnergyManager energy = Main.m_EnergyManager;
        int nPips = energy.GetPips();
        bool bUnlimited = energy.HasUnlimitedEnergy();

        for (int i = 0; i < m_Pips.Length; i++)
        {
            m_Pips[i].SetActive(bUnlimited || i < nPips);
        }
        m_PipsText.SetText(nPips.ToString());
        m_UnlimitedHolder.SetActive(bUnlimited);

        int nSeconds = energy.GetSecondsUntilNextPip();
        m_TimerText.SetText(bUnlimited || nSeconds <= 0 ? m_FullText : cGlobalData.GetFormattedTime(nSeconds, false, true, false));

        if (bCheckEnergyIncrease && m_nShownPips >= 0 && nPips > m_nShownPips)
        {
            m_IncreaseEffect.Play();
        }
        m_nShownPips = nPips;
    }
}
