/*
 * One team kit the player can wear: the name shown by the kit selector, its price in beast points
 * and its colours.
 */
using System;

[Serializable]
public class cTeamData
{
    public string m_DisplayName = string.Empty;
    public int m_TeamPrice = 0;
    public cColourScheme m_ColourScheme = new cColourScheme();
}
