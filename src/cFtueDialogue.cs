/*
 * One dialogue shown on the narrative page (cFtueDialogueScreen): a level's tutorial before its
 * countdown, a story scene after a level, or the trait-upgrade tutorial on the map. Each line is an
 * I2 term or plain text and is shown one at a time. A dialogue is shared data referenced by the
 * levels and the map (like an asset), so a level without one holds null.
 */
public class cFtueDialogue
{
    public enum eType
    {
        TUTORIAL,
        STORY,
        TRAIT_UPGRADE
    }

    public eType m_Type = eType.TUTORIAL;
    public string m_SpeakerName = string.Empty;
    public string[] m_Lines = new string[0];
}
