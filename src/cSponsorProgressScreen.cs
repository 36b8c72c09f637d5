/*
 * The sponsor banner shown during a run (OBJECTIVE_PROGRESS_SCREEN): one challenge's description
 * and progress. The run setup points it at the challenge closest to completion; the sponsor
 * manager points it at a challenge that the run just ended has completed, which also marks that
 * challenge as waiting to be collected. Any finished, uncollected challenge is marked so whenever
 * the banner is set up.
 */
using UnityEngine;
using TMPro;

public class cSponsorProgressScreen : MonoBehaviour, IAwake
{
    public TextMeshProUGUI m_DescriptionText;
    public TextMeshProUGUI m_ProgressText;
    public GameObject m_CompletedObject;

    public void OnAwake()
    {
        Main.m_SponsorProgressScreen = this;
    }

    /// <summary>
    /// Shows the challenge in slot (0-based); justCompleted shows it as just finished.
    /// </summary>
    public void SetProgressData(int slot, bool justCompleted)
    {
        cSponsorsManager sponsors = Main.SponsorManager;
        if (!sponsors.HasChallenges())
        {
            m_DescriptionText.SetText(string.Empty);
            m_ProgressText.SetText(string.Empty);
            m_CompletedObject.SetActive(false);
            return;
        }

        Main.m_SponsorCompleteScreen.MarkWaitingChallenges();

        m_DescriptionText.SetText(sponsors.GetChallengeDescription(slot));
        m_ProgressText.SetText(GetProgressString(slot));
        m_CompletedObject.SetActive(justCompleted || sponsors.IsChallengeComplete(slot));
    }

    /// <summary>
    /// The progress of the challenge in slot (0-based) as done/needed, e.g. "3/5".
    /// </summary>
    public static string GetProgressString(int slot)
    {
        int nQuantity = Main.SponsorManager.GetChallengeQuantity(slot + 1);
        int nProgress = nQuantity - (int)Main.SponsorManager.GetChallengeProgressQuantityRemaining(slot + 1);
        return string.Format("{0}/{1}", nProgress, nQuantity);
    }
}
