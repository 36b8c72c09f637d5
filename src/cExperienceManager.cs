/*
 * The player's experience (fan) level and points. Points come from run scores; reaching a new
 * level (the table is cExperienceRewards) queues the level-up popup on the game manager. Displays
 * subscribe to be told when the values they show have changed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElneRex.SaveData;

public class cExperienceManager : MonoBehaviour
{
    public cExperienceRewards m_ExperienceRewards = new cExperienceRewards();

    // The levels the level-up popup goes from and to.
    public int m_nLevelUpScreenFromLevel = 1;
    public int m_nLevelUpScreenToLevel = 1;

    int m_nLevel = 1;
    int m_nPoints = 0;

    List<Action<bool>> m_Displays = new List<Action<bool>>();

    void Awake()
    {
        Main.m_ExperienceManager = this;
        cSaveDataManager.OnGameDataStart += LoadFromSaveData;
    }

    void OnDestroy()
    {
        cSaveDataManager.OnGameDataStart -= LoadFromSaveData;
    }

    void Start()
    {
        LoadFromSaveData();
    }

    void LoadFromSaveData()
    {
        if (Main.SaveDataPlayer == null)
        {
            return;
        }
        m_nLevel = Mathf.Max(1, Main.SaveDataPlayer.GetExperienceLevel());
        m_nPoints = Main.SaveDataPlayer.GetExperiencePoints();
        m_nLevelUpScreenFromLevel = m_nLevel;
        m_nLevelUpScreenToLevel = m_nLevel;
    }

    public int GetPointsToNextLevel()
    {
        return m_ExperienceRewards.GetPointsToNextLevel(m_nLevel);
    }

    /// <summary>
    /// Adds points and climbs as many levels as they reach. A new level sets the pending level-up
    /// popup (from the level before the first pending level-up to the new one). With
    /// bUpdateDisplays the subscribed displays show the result at once.
    /// </summary>
    public void AddExperience(int amount, bool bUpdateDisplays)
    {
        int nOldLevel = m_nLevel;
        m_nPoints += Mathf.Max(0, amount);

        int nNeeded = m_ExperienceRewards.GetPointsToNextLevel(m_nLevel);
        while (nNeeded > 0 && m_nPoints >= nNeeded)
        {
            m_nPoints -= nNeeded;
            m_nLevel++;
            nNeeded = m_ExperienceRewards.GetPointsToNextLevel(m_nLevel);
        }

        if (m_nLevel > nOldLevel)
        {
            if (!Main.GameManager.m_LevelUpPopupPending)
            {
                m_nLevelUpScreenFromLevel = nOldLevel;
            }
            m_nLevelUpScreenToLevel = m_nLevel;
            Main.GameManager.m_LevelUpPopupPending = true;
            Main.GameModeManager.m_bRateMeFameLeveledUp = true;
        }

        if (bUpdateDisplays)
        {
            UpdateSubscribedDisplays(true);
        }
    }

    /// <summary>
    /// Writes level and points into the save data, and saves the game too when bSaveGame is set.
    /// </summary>
    public void SaveToSaveData(bool bSaveGame)
    {
        Main.SaveDataPlayer.SetExperienceLevel(m_nLevel);
        Main.SaveDataPlayer.SetExperiencePoints(m_nPoints);

        if (bSaveGame)
        {
            Main.SaveDataManager.SaveGame();
        }
    }

    public void SubscribeDisplay(Action<bool> display)
    {
        if (!m_Displays.Contains(display))
        {
            m_Displays.Add(display);
        }
    }

    public void UnsubscribeDisplay(Action<bool> display)
    {
        m_Displays.Remove(display);
    }

    /// <summary>
    /// Tells every subscribed display to show the current values; when not instant they fill up,
    /// with the XP loop sound running until a page or state change stops it.
    /// </summary>
    public void UpdateSubscribedDisplays(bool bInstant)
    {
        if (!bInstant && m_Displays.Count > 0)
        {
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.UI_XP_LOOP);
        }

        for (int i = 0; i < m_Displays.Count; i++)
        {
            m_Displays[i](bInstant);
        }
    }
}
