/*
 * The item icon that cGenericPopupScreen shows beside its text.
 */
public enum ePopupItem
{
    None,
    BeastPoints
}
