/*
 * How cGenericPopupScreen lays out its content.
 */
public enum ePopupText
{
    Text,           // plain content text
    TitleAndText    // a title above the content text
}
