/*
 * The free gift page (FREE_GIFT_SCREEN; opened by the "FreeGift" deep link). When it opens with a
 * gift ready, one of the free gift manager's gifts is picked by chance and shown; the claim button
 * gives it (coins or locker keys, through the store), counts it and restarts the timer. While no
 * gift is ready the page shows the time left and the claim button refuses. Closing, or claiming,
 * returns to the title screen when the page was entered from the deep link.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using ElneRex.Store;

public class cFreeGiftScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_RewardText;
    public TextMeshProUGUI m_TimerText;

    private int m_nGiftIndex = -1;
    private bool m_bDoubleReward = false;

    public void OnAwake()
    {
        if (Main.FreeGiftManager != null)
        {
            Main.FreeGiftManager.m_FreeGiftScreen = this;
        }
    }

    private void OnEnable()
    {
        m_bDoubleReward = false;
        m_nGiftIndex = -1;

        if (Main.FreeGiftManager.IsFreeGiftReady())
        {
            m_nGiftIndex = PickGift();
        }

        RefreshTexts();
    }

    private void Update()
    {
        // A gift that becomes ready while the page is open is picked then.
        if (m_nGiftIndex < 0 && Main.FreeGiftManager.IsFreeGiftReady())
        {
            m_nGiftIndex = PickGift();
        }

        RefreshTexts();
    }

    /// <summary>
    /// True when the player doubled this gift by watching a video.
    /// </summary>
    public bool HasDoubleReward()
    {
        return m_bDoubleReward;
    }

    // ---------------------------------------------------------------- Buttons

    public void OnClaimPressed()
    {
        if (!Main.FreeGiftManager.IsFreeGiftReady() || m_nGiftIndex < 0)
        {
            Debug.Log("No free gift to claim: next one in " + Main.FreeGiftManager.GetTimeTillNextFreeGift(true) + " s");
            Main.AudioManager.TryPlaySoundPitched(cAudioManager.eSound.BUTTON_PRESS, 0.6f);
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        cTweakablesManager.sFreeGiftItem gift = Main.FreeGiftManager.m_FreeGiftItems[m_nGiftIndex];
        int nAmount = m_bDoubleReward ? gift.m_nQuantity * 2 : gift.m_nQuantity;
        Main.FatStoreManager.GiveItemForFree(GetGiftCurrency(gift.eFreeGiftType), nAmount, "Free gift");

        // Logged while the page still knows whether the gift was doubled.
        Main.AnalyticsManager.LogFreeGift();

        Main.SaveDataPlayer.IncreaseFreeGiftRecieved();
        // Restarts the timer and saves.
        Main.SaveDataPlayer.SetLastFreeGiftData(m_nGiftIndex);
        Debug.Log(string.Format("Free gift given: {0} {1}", nAmount, gift.eFreeGiftType));

        Main.UIManager.RefreshCoinsDisplayAfterPurchase();

        m_nGiftIndex = -1;
        Close();
    }

    public void OnClosePressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Close();
    }

    // ---------------------------------------------------------------- Helpers

    private void Close()
    {
        if (Main.GameManager.m_State == cGameManager.eState.FREE_GIFT_ENTER)
        {
            // Leaving the state hides this page.
            Main.GameManager.TransitionToState(cGameManager.eState.TITLE_SCREEN);
        }
        else
        {
            Main.UIManager.HidePage(cPage.ePage.FREE_GIFT_SCREEN);
        }
    }

    private void RefreshTexts()
    {
        if (m_nGiftIndex >= 0)
        {
            cTweakablesManager.sFreeGiftItem gift = Main.FreeGiftManager.m_FreeGiftItems[m_nGiftIndex];
            m_RewardText.SetText(string.Format("{0} {1}", m_bDoubleReward ? gift.m_nQuantity * 2 : gift.m_nQuantity, GetGiftCurrency(gift.eFreeGiftType).Name));
            m_TimerText.SetText(string.Empty);
        }
        else
        {
            m_RewardText.SetText(string.Empty);
            cGlobalData.SetFormattedTime(m_TimerText, Main.FreeGiftManager.GetTimeTillNextFreeGift(true), true, true, false);
        }
    }

    // A gift index picked by the gifts' chances; -1 when there are none.
    private int PickGift()
    {
        List<cTweakablesManager.sFreeGiftItem> items = Main.FreeGiftManager.m_FreeGiftItems;

        float fTotal = 0f;
        for (int i = 0; i < items.Count; i++)
        {
            fTotal += items[i].m_fChance;
        }

        float fPick = Random.Range(0f, fTotal);
        for (int i = 0; i < items.Count; i++)
        {
            fPick -= items[i].m_fChance;
            if (fPick <= 0f)
            {
                return i;
            }
        }

        return items.Count - 1;
    }

    private static Soomla.Store.VirtualCurrency GetGiftCurrency(cTweakablesManager.eFreeGiftType type)
    {
        return type == cTweakablesManager.eFreeGiftType.LOCKER_KEYS ? FatStore.LOCKER_KEYS_CURRENCY : FatStore.COINS_CURRENCY;
    }
}
