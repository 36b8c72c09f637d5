/*
 * The house (FF) message page (ELNEREX_MESSAGE_SCREEN), shown by FFMessageManager when a new remote
 * message has arrived. Its close button, or the back key, hides it; the game manager's
 * FFMESSAGE_SCREEN state waits for that and then returns to the title screen.
 */
using UnityEngine;
using ElneRex.UI;

public class cElneRexMessageScreen : MonoBehaviour, IUIBackButtonListener
{
    void OnEnable()
    {
        if (Main.BackButtonManager != null)
        {
            Main.BackButtonManager.RegisterBackButton(this);
        }
    }

    void OnDisable()
    {
        if (Main.BackButtonManager != null)
        {
            Main.BackButtonManager.DeRegisterBackButton(this);
        }
    }

    public void OnClosePressed()
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        Main.UIManager.HidePage(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
    }

    public bool BackButtonPressed()
    {
        OnClosePressed();
        return true;
    }
}
