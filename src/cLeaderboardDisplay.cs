/*
 * The leaderboard panel. Each time it opens it fills its rows (ElneRex.Social.cAvatarDisplay) for
 * its board: the top row shows the local player (cSocialPlayerManager.GetMe), the only player in
 * this build since no friends' scores are fetched; the other rows are cleared and hidden. The rows
 * are told which kind of score the board lists: the all-time highscore, or the score of one history
 * slot (a weekly tournament week).
 */
using UnityEngine;
using ElneRex.Social;

public class cLeaderboardDisplay : MonoBehaviour
{
    public enum eLeaderboardDisplayType
    {
        HIGHSCORE,
        HISTORY_SCORE
    }

    public string m_LeaderboardName = "Main";
    public eLeaderboardDisplayType m_DisplayType = eLeaderboardDisplayType.HIGHSCORE;
    [Tooltip("The history slot listed with HISTORY_SCORE (0 is the current week).")]
    public int m_HistoryIndex = 0;
    [Tooltip("The rows, top first; when empty, the cAvatarDisplay children are used.")]
    public cAvatarDisplay[] m_Rows = new cAvatarDisplay[0];

    void OnEnable()
    {
        if (m_Rows.Length == 0)
        {
            m_Rows = GetComponentsInChildren<cAvatarDisplay>(true);
        }

        for (int i = 0; i < m_Rows.Length; i++)
        {
            if (i == 0)
            {
                m_Rows[i].SetVisible(true);
                m_Rows[i].ChangeSocialPlayer(Main.SocialPlayerManager.GetMe(), eSocialType.SOCIAL_SELF, 1, m_DisplayType, m_LeaderboardName, m_HistoryIndex);
            }
            else
            {
                m_Rows[i].ChangeSocialPlayer(null, eSocialType.SOCIAL_INVALID, 0, m_DisplayType, m_LeaderboardName);
                m_Rows[i].SetVisible(false);
            }
        }
    }
}
