/*
 * Totals counted during runs for the sponsor challenges. They add up over runs until the sponsor
 * manager reads them at game over and clears them (ResetTotalChallengeData).
 */
public class cRunData
{
    /// <summary>
    /// Of these totals, only score, stars, touchdowns, dummies dodged, time gates, obstacles jumped
    /// and trucked-under-bar have an Add method here; the rest change only through direct writes to
    /// their public fields.
    /// </summary>
    public int m_nTotalAvoidTackleCount = 0;
    public int m_nTotalTruckedUnderBarCount = 0;
    public int m_nTotalObstaclesJumpedCount = 0;
    public int m_nTotalScore = 0;
    public float m_fTotalRushedDistance = 0.0f;
    public int m_nTotalKnockedOutDefenderCount = 0;
    public int m_nTotalStarCount = 0;
    public int m_nTotalSpinDodgeTackleCount = 0;
    public int m_nTotalJukeDodgeTackleCount = 0;
    public int m_nTotalJumpDodgeTackleCount = 0;
    public int m_nTotalActivatedBeastmodeCount = 0;
    public int m_nTotalGateSmashCount = 0;
    public int m_nTotalTouchdownCount = 0;
    public int m_nTotalMovingDummiesDodgedCount = 0;
    public int m_nTotalFallingDummiesDodgedCount = 0;
    public int m_nTotalTimeGatesPassedCount = 0;

    /// <summary>
    /// Scores add as given, so runs scoring 1200 and then 800 leave a total of 2000.
    /// </summary>
    public void AddNewScore(int score)
    {
        m_nTotalScore += score;
    }

    /// <summary>
    /// The count is added as passed, so 3 stars and then 2 stars give 5, and 0 changes nothing.
    /// </summary>
    public void AddStarCount(int count)
    {
        m_nTotalStarCount += count;
    }

    /// <summary>
    /// This and each Add method below it counts exactly one event per call.
    /// </summary>
    public void AddTouchdown()
    {
        ++m_nTotalTouchdownCount;
    }

    public void AddFallingDummySuccess()
    {
        ++m_nTotalFallingDummiesDodgedCount;
    }

    public void AddMovingDummySuccess()
    {
        ++m_nTotalMovingDummiesDodgedCount;
    }

    public void AddTimeGateSuccess()
    {
        ++m_nTotalTimeGatesPassedCount;
    }

    public void AddJumpedObstacle()
    {
        ++m_nTotalObstaclesJumpedCount;
    }

    public void AddTruckedUnderBar()
    {
        ++m_nTotalTruckedUnderBarCount;
    }

    /// <summary>
    /// Every field declared above is set back to its starting value here, so a new total needs a
    /// line here too or it keeps growing past a reset.
    /// </summary>
    public void ResetTotalChallengeData()
    {
        m_nTotalAvoidTackleCount = 0;
        m_nTotalTruckedUnderBarCount = 0;
        m_nTotalObstaclesJumpedCount = 0;
        m_nTotalScore = 0;
        m_fTotalRushedDistance = 0.0f;
        m_nTotalKnockedOutDefenderCount = 0;
        m_nTotalStarCount = 0;
        m_nTotalSpinDodgeTackleCount = 0;
        m_nTotalJukeDodgeTackleCount = 0;
        m_nTotalJumpDodgeTackleCount = 0;
        m_nTotalActivatedBeastmodeCount = 0;
        m_nTotalGateSmashCount = 0;
        m_nTotalTouchdownCount = 0;
        m_nTotalMovingDummiesDodgedCount = 0;
        m_nTotalFallingDummiesDodgedCount = 0;
        m_nTotalTimeGatesPassedCount = 0;
    }
}
