/*
 * Implemented by UI parts that react to the device back key. They register with
 * cUIBackButtonManager; the newest registered listener is asked first.
 */
namespace ElneRex.UI
{
    public interface IUIBackButtonListener
    {
        // Returns true when the press was handled, which stops the search.
        bool BackButtonPressed();
    }
}
