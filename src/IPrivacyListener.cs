/*
 * Implemented by services that may only start once the player has answered the privacy question.
 * cPrivacyHelper tells each registered listener the answer (OnConsentGiven), or that no answer is
 * needed (OnConsentBypassed).
 */
public interface IPrivacyListener
{
    void OnConsentGiven(bool bConsented);
    void OnConsentBypassed();
}
