/*
 * Which character a level is played with. The map shows the small character icon on the levels
 * played as Priberex.
 */
public enum ePlayerCharacterType
{
    Player,
    Priberex
}
