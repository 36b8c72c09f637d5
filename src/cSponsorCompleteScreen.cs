/*
 * The sponsor reward page (OBJECTIVE_COMPLETE_SCREEN). A finished sponsor challenge whose reward
 * has not been taken is "waiting to be collected"; when the game is about to enter the title screen
 * or the map with rewards waiting, it opens this page instead (cGameManager.SetupChallengeCollect
 * calls UpdateSponsorScreen). Collect pays the shown challenge's reward (XP, beast points or
 * energy), marks it collected and saves; when none is left waiting the page closes and the game
 * goes on to the state it was entering. The reward and waiting bookkeeping here is shared with the
 * other sponsor pages.
 */
using UnityEngine;
using TMPro;

public class cSponsorCompleteScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_DescriptionText;
    public TextMeshProUGUI m_RewardText;

    private int m_nSlot = -1;

    public void OnAwake()
    {
        Main.m_SponsorCompleteScreen = this;
    }

    /// <summary>
    /// Shows the first challenge waiting to be collected.
    /// </summary>
    public void UpdateSponsorScreen()
    {
        cSponsorsManager sponsors = Main.SponsorManager;

        m_nSlot = -1;
        for (int i = 0; i < sponsors.m_vWaitingToBeCollected.Length; i++)
        {
            if (sponsors.m_vWaitingToBeCollected[i])
            {
                m_nSlot = i;
                break;
            }
        }

        if (m_nSlot < 0)
        {
            m_DescriptionText.SetText(string.Empty);
            m_RewardText.SetText(string.Empty);
            return;
        }

        m_DescriptionText.SetText(sponsors.GetChallengeDescription(m_nSlot));
        m_RewardText.SetText(GetRewardString(m_nSlot));
    }

    public void OnCollectPressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);

        if (m_nSlot >= 0)
        {
            CollectChallengeReward(m_nSlot);
        }

        if (Main.SponsorManager.CheckChallengeWaitingCount() > 0)
        {
            UpdateSponsorScreen();
            return;
        }

        Main.UIManager.HidePage(cPage.ePage.OBJECTIVE_COMPLETE_SCREEN);
        if (Main.GameManager.m_State == cGameManager.eState.SPONSOR_COLLECTION)
        {
            Main.GameManager.StartStateInteruptedByCollection();
        }
    }

    // ---------------------------------------------------------------- Shared bookkeeping

    /// <summary>
    /// Pays the reward of the finished challenge in slot (0-based) unless it was already
    /// collected, marks it collected and saves. Returns whether it paid.
    /// </summary>
    public bool CollectChallengeReward(int slot)
    {
        cSponsorsManager sponsors = Main.SponsorManager;
        if (!sponsors.HasChallenges() || !sponsors.IsChallengeComplete(slot) || sponsors.m_vHasCollectedChallenge[slot])
        {
            return false;
        }

        cSponsorsManager.sSponsorChallenge challenge = sponsors.m_SponsorChallenges[sponsors.m_CurrentSponsorChallenges[slot].x];
        int nAmount = challenge.m_RewardAmount;
        switch (challenge.m_RewardType)
        {
            case cSponsorsManager.eRewardType.XP:
                Main.m_ExperienceManager.AddExperience(nAmount, true);
                Main.m_ExperienceManager.SaveToSaveData(false);
                break;
            case cSponsorsManager.eRewardType.BeastPoints:
                Main.m_TopBarScreen.AddBeastPoints(nAmount, true);
                Main.AnalyticsManager.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "BeastPoints", nAmount, "Sponsor", "Challenge");
                Main.AnalyticsManager.LogReceivedBeastPoints(nAmount, "Sponsor Challenge");
                break;
            case cSponsorsManager.eRewardType.Energy:
                Main.m_EnergyManager.AddPips(nAmount);
                break;
        }

        sponsors.m_vHasCollectedChallenge[slot] = true;
        sponsors.m_vWaitingToBeCollected[slot] = false;
        Main.SaveDataPlayer.SetChallengeComplete(sponsors.m_vHasCollectedChallenge);
        Main.SaveDataPlayer.SetChallengeWaiting(sponsors.m_vWaitingToBeCollected);
        Main.SaveDataPlayer.IncrementSponsorsCompleted();
        Debug.Log(string.Format("Sponsor challenge {0} collected: {1} {2}", slot + 1, nAmount, challenge.m_RewardType));

        // SetSponsorChallengeRewardCollected saves the game.
        Main.SaveDataPlayer.SetSponsorChallengeRewardCollected(sponsors.HasCompletedAllChallenges());
        return true;
    }

    /// <summary>
    /// Marks every finished, uncollected challenge as waiting to be collected (saved).
    /// </summary>
    public void MarkWaitingChallenges()
    {
        cSponsorsManager sponsors = Main.SponsorManager;
        if (!sponsors.HasChallenges())
        {
            return;
        }

        bool bChanged = false;
        for (int i = 0; i < sponsors.m_CurrentSponsorChallenges.Length; i++)
        {
            if (sponsors.IsChallengeComplete(i) && !sponsors.m_vHasCollectedChallenge[i] && !sponsors.m_vWaitingToBeCollected[i])
            {
                sponsors.m_vWaitingToBeCollected[i] = true;
                bChanged = true;
            }
        }

        if (bChanged)
        {
            Main.SaveDataPlayer.SetChallengeWaiting(sponsors.m_vWaitingToBeCollected);
            Main.SaveDataManager.SaveGame();
        }
    }

    /// <summary>
    /// "100 XP", "5 Beast Points" or "2 Energy" for the challenge in slot (0-based).
    /// </summary>
    public string GetRewardString(int slot)
    {
        cSponsorsManager sponsors = Main.SponsorManager;
        cSponsorsManager.sSponsorChallenge challenge = sponsors.m_SponsorChallenges[sponsors.m_CurrentSponsorChallenges[slot].x];
        switch (challenge.m_RewardType)
        {
            case cSponsorsManager.eRewardType.XP:
                return string.Format("{0} XP", challenge.m_RewardAmount);
            case cSponsorsManager.eRewardType.BeastPoints:
                return string.Format("{0} Beast Points", challenge.m_RewardAmount);
            default:
                return string.Format("{0} Energy", challenge.m_RewardAmount);
        }
    }
}
