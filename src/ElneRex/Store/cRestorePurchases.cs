/*
 * Button behaviour that starts a purchase restore and ignores further presses until
 * cFatStoreManager raises OnEndMarketRestore.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElneRex.Store
{
    public class cRestorePurchases : MonoBehaviour
    {
        // FIELDS //
        public bool                                             m_IsRestoring                       = false;

        // INITIALISATION //
        private void Awake()
        {
            // Subscribing here and removing in OnDestroy keeps the static event from calling a
            // destroyed component.
            cFatStoreManager.OnEndMarketRestore                 += FinishedRestoring;
        }

        // CLEANUP //
        private void OnDestroy()
        {
            cFatStoreManager.OnEndMarketRestore                 -= FinishedRestoring;
        }

        // STARTUP //
        public void StartResorePurchases()
        {
            // If the end event never arrives, m_IsRestoring stays true and every later press is
            // ignored.
            if( Main.FatStoreManager != null && m_IsRestoring == false )
            {
                Main.AudioManager.TryPlaySound( cAudioManager.eSound.BUTTON_PRESS );

                Main.InputManager.ResetInput();
                m_IsRestoring                                   = true;

                Main.FatStoreManager.RestorePurchases();
            }
        }

        // CALLBACKS //
        public void FinishedRestoring()
        {
            m_IsRestoring                                       = false;
        }
    }
}
