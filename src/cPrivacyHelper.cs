/*
 * Keeps the player's privacy (consent) answer and passes it to the services that wait for it
 * (ads, analytics, install tracking). The answer is kept in PlayerPrefs, so it is asked once: on
 * later boots GetConsentRequired is false and every listener gets the stored answer when it
 * registers. The component sits on the PRIVACY_SCREEN page, whose accept and decline buttons call
 * OnAcceptPressed / OnDeclinePressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class cPrivacyHelper : MonoBehaviour
{
    // 1 = consented, 0 = declined; missing = not asked yet.
    public const string PREFS_KEY_PRIVACY_CONSENT = "prefs_key_privacy_consent";

    static List<IPrivacyListener> s_Listeners = new List<IPrivacyListener>();

    public static bool GetConsentRequired()
    {
        return !PlayerPrefs.HasKey(PREFS_KEY_PRIVACY_CONSENT);
    }

    /// <summary>
    /// A listener that registers after the answer is known is told it at once; otherwise it is
    /// told when the player answers.
    /// </summary>
    public static void RegisterListener(IPrivacyListener listener)
    {
        if (s_Listeners.Contains(listener))
        {
            return;
        }

        s_Listeners.Add(listener);

        if (!GetConsentRequired())
        {
            listener.OnConsentGiven(PlayerPrefs.GetInt(PREFS_KEY_PRIVACY_CONSENT) != 0);
        }
    }

    public static void UnregisterPrivacyListener(IPrivacyListener listener)
    {
        s_Listeners.Remove(listener);
    }

    /// <summary>
    /// Stores the answer and tells every registered listener. Only the first answer counts.
    /// </summary>
    public static void SetConsent(bool bConsented)
    {
        if (!GetConsentRequired())
        {
            return;
        }

        PlayerPrefs.SetInt(PREFS_KEY_PRIVACY_CONSENT, bConsented ? 1 : 0);
        PlayerPrefs.Save();

        Debug.Log("Privacy consent: " + bConsented);

        // A copy, so a listener may unregister while being told.
        List<IPrivacyListener> listeners = new List<IPrivacyListener>(s_Listeners);
        for (int i = 0; i < listeners.Count; i++)
        {
            // Listeners destroyed since they registered are skipped.
            if (listeners[i] is Object && (Object)listeners[i] == null)
            {
                continue;
            }
            listeners[i].OnConsentGiven(bConsented);
        }
    }

    public void OnAcceptPressed()
    {
        Answer(true);
    }

    public void OnDeclinePressed()
    {
        Answer(false);
    }

    void Answer(bool bConsented)
    {
        Main.AudioManager.TryPlaySound(cAudioManager.eSound.BUTTON_PRESS);
        SetConsent(bConsented);
        Main.UIManager.HidePage(cPage.ePage.PRIVACY_SCREEN);
    }
}
