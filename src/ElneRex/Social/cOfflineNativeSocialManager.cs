// Stands in for the platform's sign-in service (the native social agent, Google Play style): there
// is no such service here. The player is never signed in and a sign-in attempt fails; what the game
// submits (achievement progress) is kept and logged.
using System.Collections.Generic;
using UnityEngine;

namespace ElneRex.Social
{
	public class cOfflineNativeSocialManager : cNativeSocialManager
	{
		[Tooltip("The service name reported to analytics.")]
		public string m_SocialName = "GooglePlay";

		/// <summary>
		/// Achievement ID → highest progress submitted, in percent (0..100).
		/// </summary>
		Dictionary<string, double> m_SubmittedAchievements = new Dictionary<string, double>();

		void Awake()
		{
			becomeAgent();
		}

		public override bool IsLoggedIn()
		{
			return false;
		}

		public override string SocialName
		{
			get { return m_SocialName; }
		}

		/// <summary>
		/// Keeps the highest progress per achievement and logs each submission. Values are percent
		/// (0..100) when valuesArePercent, else fractions (0..1).
		/// </summary>
		public override void SubmitAchievements( Dictionary<string, double> achievements, bool valuesArePercent )
		{
			foreach ( KeyValuePair<string, double> achievement in achievements )
			{
				double percent = valuesArePercent ? achievement.Value : achievement.Value * 100.0;
				double kept;
				if ( !m_SubmittedAchievements.TryGetValue( achievement.Key, out kept ) || percent > kept )
				{
					m_SubmittedAchievements[achievement.Key] = percent;
				}
				Debug.Log( "[NativeSocial] Achievement " + achievement.Key + " submitted at " + percent + "% (kept, not signed in)" );
			}
		}
	}
}
