/*
 * Receives deep links (links that open the app at a place, e.g. "FreeGift") and passes them on to
 * whoever listens, which is cGameManager.OnHandleDeepLink. The native side delivers a link by
 * sending OnDeepLink with the link text to this component's object.
 */
using System;
using UnityEngine;

public class cDeepLinkManager : MonoBehaviour
{
    public static event Action<string> OnDeepLinkReceived;

    public void OnDeepLink(string strDeepLink)
    {
        Debug.Log("Deep link received: " + strDeepLink);

        if (OnDeepLinkReceived != null)
        {
            OnDeepLinkReceived(strDeepLink);
        }
    }
}
