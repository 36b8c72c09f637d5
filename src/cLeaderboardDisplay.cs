/*
 * The leaderboard panel. Its rows (ElneRex.ZendeNor.cAvatarDisplay) are told which kind of score
 * the board lists: the all-time highscore, or the score of one history slot (a weekly tournament
 * week).
 */
using UnityEngine;

public class cLeaderboardDisplay : MonoBehaviour
{
    public enum eLeaderboardDisplayType
    {
        HIGHSCORE,
        HISTORY_SCORE
    }
}
