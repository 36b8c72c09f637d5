/*
 * One time bonus of a level: finishing the run within m_fTime seconds of gameplay earns m_nScore.
 * A level lists its bonuses fastest first, so entry 0 is the largest bonus.
 */
using System;

[Serializable]
public class cTimeBonus
{
    public float m_fTime = 0.0f;
    public int m_nScore = 0;
}
