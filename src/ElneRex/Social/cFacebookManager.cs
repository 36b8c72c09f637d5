// Stands in for Facebook sign-in: there is no Facebook service here. The player is never logged in
// and a login attempt fails at once.
using UnityEngine;

namespace ElneRex.Social
{
	public class cFacebookManager : MonoBehaviour
	{
		void Awake()
		{
			Main.FacebookManager = this;
		}

		public bool IsLoggingIn()
		{
			return false;
		}

		public bool IsLoggedIn()
		{
			return false;
		}

		public void CallFBLogin()
		{
			Debug.Log( "[Facebook] Login failed: no Facebook service" );
		}

		public void CallFBLogout()
		{
			Debug.Log( "[Facebook] Logout: not logged in" );
		}
	}
}
