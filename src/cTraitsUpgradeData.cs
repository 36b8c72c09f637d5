/*
 * The four traits (skills): the map level after which each one unlocks, the beast point cost of
 * each tier, and the player's tiers read from the save data (-1 = locked). Unlocking gives tier 1;
 * upgrades go up to TRAIT_TIER_MAX.
 */
using System;
using UnityEngine;

[Serializable]
public class cTraitsUpgradeData
{
    public const int TRAIT_TIER_MAX = 5;

    // 1-based level numbers: the trait unlocks when that level earns its first star. Juke is the
    // basic move and is there from the start.
    public int m_nJukeUnlockLevel = 1;
    public int m_nSpinUnlockLevel = 6;
    public int m_nJumpUnlockLevel = 13;
    public int m_nBeastModeUnlockLevel = 23;
    public int m_nTruckUnlockLevel = 27;

    // Beast points to go from tier (index) to the next one; the same for every trait.
    public int[] m_nTierCosts = new int[] { 10, 15, 25, 40, 60 };

    // The player's tiers, as read by Initialize.
    public int m_nSpinTier = -1;
    public int m_nJumpTier = -1;
    public int m_nTruckTier = -1;
    public int m_nBeastModeTier = -1;

    /// <summary>
    /// Reads the player's tiers from the save data.
    /// </summary>
    public void Initialize()
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;
        m_nSpinTier = saveData.GetSpinTier();
        m_nJumpTier = saveData.GetJumpTier();
        m_nTruckTier = saveData.GetTruckTier();
        m_nBeastModeTier = saveData.GetBeastModeTier();
    }

    public int GetTraitTier(eTrait trait)
    {
        switch (trait)
        {
            case eTrait.SPIN:
                return m_nSpinTier;
            case eTrait.JUMP:
                return m_nJumpTier;
            case eTrait.TRUCK:
                return m_nTruckTier;
            default:
                return m_nBeastModeTier;
        }
    }

    /// <summary>
    /// The cost of the trait's next tier (a locked trait shows the first cost, a full one 0).
    /// </summary>
    public int GetTraitCost(eTrait trait)
    {
        int nTier = GetTraitTier(trait);
        if (nTier >= TRAIT_TIER_MAX)
        {
            return 0;
        }
        return m_nTierCosts[Mathf.Clamp(nTier, 0, m_nTierCosts.Length - 1)];
    }

    public void UpgradeSpinTrait()
    {
        Main.SaveDataPlayer.SetSpinTier(Main.SaveDataPlayer.GetSpinTier() + 1);
        Initialize();
    }

    public void UpgradeJumpTrait()
    {
        Main.SaveDataPlayer.SetJumpTier(Main.SaveDataPlayer.GetJumpTier() + 1);
        Initialize();
    }

    public void UpgradeTruckTrait()
    {
        Main.SaveDataPlayer.SetTruckTier(Main.SaveDataPlayer.GetTruckTier() + 1);
        Initialize();
    }

    public void UpgradeBeastModeTrait()
    {
        Main.SaveDataPlayer.SetBeastModeTier(Main.SaveDataPlayer.GetBeastModeTier() + 1);
        Initialize();
    }

    public bool HasLevelIndexTraitUnlock(int levelIndex)
    {
        return GetLevelIndexTraitUnlock(levelIndex) != eTraitUnlock.NONE;
    }

    /// <summary>
    /// The trait unlocked by the level at this 0-based index, or NONE.
    /// </summary>
    public eTraitUnlock GetLevelIndexTraitUnlock(int levelIndex)
    {
        int nLevelNumber = levelIndex + 1;
        if (nLevelNumber == m_nJumpUnlockLevel)
        {
            return eTraitUnlock.Jump;
        }
        if (nLevelNumber == m_nBeastModeUnlockLevel)
        {
            return eTraitUnlock.BeastMode;
        }
        if (nLevelNumber == m_nTruckUnlockLevel)
        {
            return eTraitUnlock.Truck;
        }
        if (nLevelNumber == m_nSpinUnlockLevel)
        {
            return eTraitUnlock.Spin;
        }
        return eTraitUnlock.NONE;
    }
}
