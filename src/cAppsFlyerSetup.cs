/*
 * Starts AppsFlyer only once consent is given or bypassed, using the privacy-listener calls
 * registered in Awake, and afterwards turns tracking on or off as consent changes.
 */
using UnityEngine;
using ElneRex;

public class cAppsFlyerSetup : MonoBehaviour, IPrivacyListener 
{
    #region Variables

    private bool m_Initialised;

    #endregion //Variables
	
	private void Awake()
	{
		cPrivacyHelper.RegisterListener(this);
	}

	private void Initialise()
	{
		// The flag keeps initialisation to a single run.
		if(!m_Initialised)
		{
			AppsFlyer.setAppsFlyerKey ("YOUR_APPSFLYER_DEV_KEY");
			AppsFlyer.setAppID (Application.identifier);
			AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY","AppsFlyerTrackerCallbacks");
			m_Initialised = true;
		}
	}

	public void OnConsentGiven(bool bConsented)
	{
		// After initialisation, consent changes only switch tracking; before it, a refusal leaves
		// the SDK uninitialised.
		if(m_Initialised)
		{
			AppsFlyer.stopTracking(!bConsented);
		}
		else if(bConsented)
		{
			Initialise();
			AppsFlyer.stopTracking(false);
		}
	}

	public void OnConsentBypassed()
	{
		Initialise();
		AppsFlyer.stopTracking(false);
	}
}
