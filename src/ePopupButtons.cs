/*
 * Which buttons cGenericPopupScreen shows.
 */
public enum ePopupButtons
{
    Ok,             // one button that closes the popup
    GoCancel,       // runs the popup's callback, or closes
    ConfirmCancel   // confirms the pending trait or kit purchase, or closes
}
