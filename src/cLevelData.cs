/*
 * The data of one level: its scene, spawn point, time limit and time bonuses, star thresholds,
 * the stars needed to go past it on the map, its beast point reward, the trait tiers it requires,
 * its tutorial and story dialogues and whether a leaderboard follows it. Filled from the level
 * list (Resources/Levels.json) by cLevelList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class cLevelData
{
    public string m_SceneName = string.Empty;
    public Vector3 m_vSpawnPosition = Vector3.zero;
    public Quaternion m_qSpawnRotation = Quaternion.identity;

    // Seconds of gameplay; 0 or less means no time limit.
    public float m_fTimeLimit = 0.0f;
    // Fastest first.
    public List<cTimeBonus> m_TimeBonusses = new List<cTimeBonus>();
    // Score needed for one, two and three stars.
    public int[] m_nStarScores = new int[3];

    // Stars collected in total that are needed to unlock the next level (0 = no star gate).
    public int m_nStarRequiredToProgress = 0;
    public int m_RewardBeastPoints = 0;

    public int m_nMinJumpTierRequired = 0;
    public int m_nMinBeastModeTierRequired = 0;
    public int m_nMinTruckTierRequired = 0;

    public bool m_bHasFTUEData = false;
    public cFtueDialogue m_FtueDialogue = null;
    public cFtueDialogue m_ResultDialogue = null;
    public bool m_bShowLeaderboard = false;

    public ePlayerCharacterType m_PlayerCharacterType = ePlayerCharacterType.Player;
    public Sprite m_FtueSprite = null;

    /// <summary>
    /// The bonus of the fastest entry whose time was beaten; 0 when the run was slower than all.
    /// </summary>
    public int GetTimeBonus(float time)
    {
        for (int i = 0; i < m_TimeBonusses.Count; i++)
        {
            if (time <= m_TimeBonusses[i].m_fTime)
            {
                return m_TimeBonusses[i].m_nScore;
            }
        }
        return 0;
    }

    /// <summary>
    /// 0 to 3: the number of star thresholds the score reaches.
    /// </summary>
    public int GetStarsForScore(int score)
    {
        int stars = 0;
        for (int i = 0; i < m_nStarScores.Length && i < 3; i++)
        {
            if (score >= m_nStarScores[i])
            {
                stars = i + 1;
            }
        }
        return stars;
    }

    /// <summary>
    /// True when the player's saved tier of a trait this level requires is below the requirement;
    /// the first such trait (jump, beast mode, truck) and its tier are given out.
    /// </summary>
    public bool GetPlayerLackingRequiredTrait(out int requiredTier, out eTrait trait)
    {
        cSaveDataComponent_Player.cSaveDataPlayer saveData = Main.SaveDataPlayer;

        if (m_nMinJumpTierRequired > Mathf.Max(0, saveData.GetJumpTier()))
        {
            requiredTier = m_nMinJumpTierRequired;
            trait = eTrait.JUMP;
            return true;
        }
        if (m_nMinBeastModeTierRequired > Mathf.Max(0, saveData.GetBeastModeTier()))
        {
            requiredTier = m_nMinBeastModeTierRequired;
            trait = eTrait.BEAST_MODE;
            return true;
        }
        if (m_nMinTruckTierRequired > Mathf.Max(0, saveData.GetTruckTier()))
        {
            requiredTier = m_nMinTruckTierRequired;
            trait = eTrait.TRUCK;
            return true;
        }

        requiredTier = 0;
        trait = eTrait.SPIN;
        return false;
    }
}
