/*
 * Button-facing wrapper that starts a Facebook login or logout through Main.FacebookManager. Every
 * method does nothing when that manager is missing.
 */
namespace ElneRex.Social
{
    using UnityEngine;
    using UnityEngine.UI;

    public class cFacebookLogInOut : MonoBehaviour
    {
        public cFacebookLogInOut()
        {

        }

        /// <summary>
        /// Does nothing while a login is in progress. Otherwise it logs out when logged in and logs
        /// in when not.
        /// </summary>
        public void ToggleFacebookLoginState()
        {
            if (Main.FacebookManager != null)
            {
                if (Main.FacebookManager.IsLoggingIn() == false)
                {
                    if (Main.FacebookManager.IsLoggedIn())
                    {
                        StartFacebookLogout();
                    }
                    else
                    {
                        StartFacebookLogin();
                    }
                }
            }
        }

        public void StartFacebookLogin()
        {
            if (Main.FacebookManager != null)
            {
                Main.FacebookManager.CallFBLogin();
            }
        }

        public void StartFacebookLogout()
        {
            if (Main.FacebookManager != null)
            {
                Main.FacebookManager.CallFBLogout();
            }
        }
    }
}
