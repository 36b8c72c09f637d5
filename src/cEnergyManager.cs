/*
 * The energy pips a level start costs. They are kept in the player save data (EnergyPips) and come
 * back one at a time, every m_nEnergyRegenSeconds of the freemium config counted from
 * EnergyRegenStart (UTC ticks), up to the energy limit. Rewards add pips (even above the limit);
 * with unlimited energy (the store item, or a timed reward) nothing is spent.
 */
using System;
using UnityEngine;

public class cEnergyManager : MonoBehaviour
{
    // Seconds between two checks of the regeneration (and refreshes of the energy displays).
    public float m_fRefreshInterval = 1.0f;

    float m_fRefreshTimer = 0.0f;

    void Awake()
    {
        Main.m_EnergyManager = this;
    }

    void Update()
    {
        m_fRefreshTimer -= Time.unscaledDeltaTime;
        if (m_fRefreshTimer <= 0.0f)
        {
            m_fRefreshTimer = m_fRefreshInterval;
            RefreshPipsAndUI();
        }
    }

    cFreemiumGameConfig GetConfig()
    {
        return Main.GameManager.m_FremiumGameConfig;
    }

    long GetRegenPeriodTicks()
    {
        return Math.Max(1, GetConfig().m_nEnergyRegenSeconds) * TimeSpan.TicksPerSecond;
    }

    public int GetPips()
    {
        return Main.SaveDataPlayer.EnergyPips;
    }

    public int GetLimit()
    {
        return GetConfig().m_nEnergyLimit;
    }

    public bool HasUnlimitedEnergy()
    {
        if (Main.SaveDataPlayer.GetTempUnlimitedEnergyEnd() > DateTime.UtcNow.Ticks)
        {
            return true;
        }
        return Main.FatStoreManager != null && Main.FatStoreManager.GetItemBalance(Main.UnlimitedEnergyItemID) > 0;
    }

    /// <summary>
    /// True when a level can be started.
    /// </summary>
    public bool HasEnergy()
    {
        return HasUnlimitedEnergy() || GetPips() > 0;
    }

    /// <summary>
    /// Seconds until the next pip comes back; 0 when the energy is at its limit.
    /// </summary>
    public int GetSecondsUntilNextPip()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        if (saveData.EnergyPips >= GetLimit())
        {
            return 0;
        }
        long elapsed = DateTime.UtcNow.Ticks - saveData.EnergyRegenStart;
        long left = GetRegenPeriodTicks() - elapsed;
        return (int)Math.Max(0, (left + TimeSpan.TicksPerSecond - 1) / TimeSpan.TicksPerSecond);
    }

    // Gives back the pips that the time since EnergyRegenStart has earned.
    void RegeneratePips()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        long now = DateTime.UtcNow.Ticks;

        // At the limit the clock waits: regeneration starts when a pip is spent.
        if (saveData.EnergyPips >= GetLimit() || saveData.EnergyRegenStart <= 0 || saveData.EnergyRegenStart > now)
        {
            saveData.EnergyRegenStart = now;
            return;
        }

        long period = GetRegenPeriodTicks();
        long earned = (now - saveData.EnergyRegenStart) / period;
        if (earned > 0)
        {
            saveData.EnergyPips = (int)Math.Min(GetLimit(), saveData.EnergyPips + earned);
            saveData.EnergyRegenStart = saveData.EnergyPips >= GetLimit() ? now : saveData.EnergyRegenStart + earned * period;
        }
    }

    public void RefreshPipsAndUI()
    {
        RegeneratePips();

        cEnergyBar.RefreshAll(true);
        if (Main.EnergyScreen != null && Main.EnergyScreen.gameObject.activeInHierarchy)
        {
            Main.EnergyScreen.Refresh();
        }
    }

    /// <summary>
    /// Adds pips, or spends them when n is negative (never below 0; nothing is spent with
    /// unlimited energy). Spending from the limit starts the regeneration clock. Saved at once.
    /// </summary>
    public void AddPips(int n)
    {
        if (n < 0 && HasUnlimitedEnergy())
        {
            return;
        }

        RegeneratePips();

        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        bool bWasFull = saveData.EnergyPips >= GetLimit();
        saveData.EnergyPips = Mathf.Max(0, saveData.EnergyPips + n);
        if (bWasFull && saveData.EnergyPips < GetLimit())
        {
            saveData.EnergyRegenStart = DateTime.UtcNow.Ticks;
        }

        Main.SaveDataManager.SaveGame();
        RefreshPipsAndUI();
    }

    /// <summary>
    /// The quick energy video was watched: its reward is added.
    /// </summary>
    public void OnQuickAdSuccess(int n)
    {
        AddPips(n);
        Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Energy", n, "VideoWatched", "Quick");
    }

    public void OnQuickAdFailed()
    {
        RefreshPipsAndUI();
    }
}
