/*
 * The experience (fan) levels: the points needed to go from each level to the next. Level 1 is
 * the start; the last level is reached after the last entry.
 */
using System;

[Serializable]
public class cExperienceRewards
{
    public int[] m_nPointsToNextLevel = new int[]
    {
        2000, 3000, 4000, 5000, 6000, 7500, 9000, 10500, 12000, 14000,
        16000, 18000, 20000, 22500, 25000, 27500, 30000, 33000, 36000, 40000
    };

    public int GetMaxLevel()
    {
        return m_nPointsToNextLevel.Length + 1;
    }

    /// <summary>
    /// Points needed to leave this (1-based) level; 0 at the last level.
    /// </summary>
    public int GetPointsToNextLevel(int level)
    {
        if (level < 1 || level >= GetMaxLevel())
        {
            return 0;
        }
        return m_nPointsToNextLevel[level - 1];
    }
}
