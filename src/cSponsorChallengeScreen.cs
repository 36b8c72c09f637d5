/*
 * The sponsor challenges page (SPONSORS_SCREEN, state SPONSORS). Opening it makes sure a current
 * set exists: the tutorial set on the very first visit, a new random set once the old one has
 * expired (a new set starts with nothing collected or waiting). It lists the three challenges with
 * their progress and reward and the time left on the set. A finished challenge can be collected
 * here; a challenge can be skipped (counted as finished) or reset to no progress. Buttons take the
 * 1-based challenge number. On close the progress shown is remembered as seen.
 */
using UnityEngine;
using TMPro;

public class cSponsorChallengeScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_Challenge1DescriptionText;
    public TextMeshProUGUI m_Challenge1ProgressText;
    public TextMeshProUGUI m_Challenge1RewardText;
    public GameObject m_Challenge1CollectButton;

    public TextMeshProUGUI m_Challenge2DescriptionText;
    public TextMeshProUGUI m_Challenge2ProgressText;
    public TextMeshProUGUI m_Challenge2RewardText;
    public GameObject m_Challenge2CollectButton;

    public TextMeshProUGUI m_Challenge3DescriptionText;
    public TextMeshProUGUI m_Challenge3ProgressText;
    public TextMeshProUGUI m_Challenge3RewardText;
    public GameObject m_Challenge3CollectButton;

    public TextMeshProUGUI m_TimeRemainingText;

    public void OnAwake()
    {
        Main.m_SponsorChallengeScreen = this;
    }

    private void OnEnable()
    {
        cSponsorsManager sponsors = Main.SponsorManager;

        sponsors.DisplaySponsorChallengeScreen();
        if (sponsors.SponsorChallengeRefreshRequired())
        {
            sponsors.ResetTotalSponsorChallenges();
        }

        sponsors.m_bDisplayAtNextRequest = false;

        RefreshPage();
    }

    private void OnDisable()
    {
        if (Main.SponsorManager.HasChallenges())
        {
            Main.SponsorManager.StoreLastSeenValues();
        }
    }

    private void Update()
    {
        m_TimeRemainingText.SetText(Main.SponsorManager.GetChallengeTimeRemainingString());
    }

    public void RefreshPage()
    {
        cSponsorsManager sponsors = Main.SponsorManager;

        Main.m_SponsorCompleteScreen.MarkWaitingChallenges();

        RefreshChallenge(0, m_Challenge1DescriptionText, m_Challenge1ProgressText, m_Challenge1RewardText, m_Challenge1CollectButton);
        RefreshChallenge(1, m_Challenge2DescriptionText, m_Challenge2ProgressText, m_Challenge2RewardText, m_Challenge2CollectButton);
        RefreshChallenge(2, m_Challenge3DescriptionText, m_Challenge3ProgressText, m_Challenge3RewardText, m_Challenge3CollectButton);

        m_TimeRemainingText.SetText(sponsors.GetChallengeTimeRemainingString());
    }

    // ---------------------------------------------------------------- Buttons

    public void OnCollectPressed(int challenge)
    {
        if (!IsValidChallenge(challenge))
        {
            return;
        }

        if (Main.m_SponsorCompleteScreen.CollectChallengeReward(challenge - 1))
        {
            Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        }
        else
        {
            Main.AudioManager.TryPlaySoundPitched(cAudioManager.eSound.BUTTON_PRESS, 0.6f);
        }

        RefreshPage();
    }

    public void OnSkipPressed(int challenge)
    {
        if (!IsValidChallenge(challenge) || Main.SponsorManager.IsChallengeComplete(challenge - 1))
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.SponsorManager.m_nPendingChallengeToSkip = challenge - 1;
        // Sets the progress to the target, saves and refreshes this page.
        Main.SponsorManager.SkipChallenge();
        Main.SponsorManager.m_nPendingChallengeToSkip = -1;
    }

    public void OnResetPressed(int challenge)
    {
        if (!IsValidChallenge(challenge) || Main.SponsorManager.m_vHasCollectedChallenge[challenge - 1])
        {
            return;
        }

        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        // Sets the progress to 0, saves and refreshes this page.
        Main.SponsorManager.ResetChallenge(challenge);
    }

    // ---------------------------------------------------------------- Helpers

    private void RefreshChallenge(int slot, TextMeshProUGUI description, TextMeshProUGUI progress, TextMeshProUGUI reward, GameObject collectButton)
    {
        cSponsorsManager sponsors = Main.SponsorManager;

        description.SetText(sponsors.GetChallengeDescription(slot));
        reward.SetText(Main.m_SponsorCompleteScreen.GetRewardString(slot));

        if (sponsors.m_vHasCollectedChallenge[slot])
        {
            progress.SetText("Collected");
        }
        else if (sponsors.IsChallengeComplete(slot))
        {
            progress.SetText("Complete");
        }
        else
        {
            progress.SetText(cSponsorProgressScreen.GetProgressString(slot));
        }

        collectButton.SetActive(sponsors.m_vWaitingToBeCollected[slot]);
    }

    private bool IsValidChallenge(int challenge)
    {
        return challenge >= 1 && challenge <= 3 && Main.SponsorManager.HasChallenges();
    }
}
