/*
 * The free gift's timer. A gift becomes ready m_nFreeGiftIntervalSeconds after the last one was
 * given (the time and the gift are kept in the player's save data, in UTC seconds, so time-zone
 * changes don't matter); the first gift is ready at once. m_FreeGiftItems are the possible gifts
 * with their chances; the free gift page (m_FreeGiftScreen) picks one and gives it.
 */
using System.Collections.Generic;
using UnityEngine;

public class cFreeGiftManager : MonoBehaviour
{
    public int m_nFreeGiftIntervalSeconds = 14400; // 4h

    public List<cTweakablesManager.sFreeGiftItem> m_FreeGiftItems = new List<cTweakablesManager.sFreeGiftItem>()
    {
        new cTweakablesManager.sFreeGiftItem() { eFreeGiftType = cTweakablesManager.eFreeGiftType.COINS, m_nQuantity = 10, m_fChance = 100.0f }
    };

    public cFreeGiftScreen m_FreeGiftScreen;

    private void Awake()
    {
        Main.FreeGiftManager = this;
    }

    public bool IsFreeGiftReady()
    {
        return GetTimeTillNextFreeGift(true) <= 0;
    }

    /// <summary>
    /// Seconds until the next gift is ready. With bClampToZero a ready gift gives 0; without, the
    /// seconds since it became ready are given as a negative number.
    /// </summary>
    public int GetTimeTillNextFreeGift(bool bClampToZero)
    {
        int nLastGivenTime;
        int nTimeSinceLastGift;
        int nLastGivenIndex;
        Main.SaveDataPlayer.GetLastFreeGiftData(out nLastGivenTime, out nTimeSinceLastGift, out nLastGivenIndex);

        // Never given: ready now.
        if (nLastGivenTime < 0)
        {
            return 0;
        }

        int nSeconds = m_nFreeGiftIntervalSeconds - nTimeSinceLastGift;
        return bClampToZero ? Mathf.Max(0, nSeconds) : nSeconds;
    }
}
