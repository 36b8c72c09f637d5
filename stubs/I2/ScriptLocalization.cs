// Stands in for I2.Loc.ScriptLocalization, the class that I2 Localization generates from the
// game's term list: one nested class per term category and one static property per term, each
// looking its text up through LocalizationManager.GetTranslation("Category/TERM"). Only the
// terms that src names are here. Note the nested class named System: inside this class the
// .NET namespace must be written global::System.

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string Term)
		{
			return LocalizationManager.GetTranslation(Term);
		}

		public static class Notification
		{
			public static string FreeGift { get { return Get("Notification/FreeGift"); } }
		}

		public static class System
		{
			public static string SYS_SHARE_IMAGE { get { return Get("System/SYS_SHARE_IMAGE"); } }
			public static string SYS_SHARE_OTHER { get { return Get("System/SYS_SHARE_OTHER"); } }
			public static string SYS_SHARE_TEXT { get { return Get("System/SYS_SHARE_TEXT"); } }
		}

		public static class UI_CoinStoreScreen
		{
			/// <summary>
			/// A TextMeshPro SetText format: "{0}" is the percentage.
			/// </summary>
			public static string PercentageOff { get { return Get("UI_CoinStoreScreen/PercentageOff"); } }
		}

		public static class UI_General
		{
			public static string FreeIAP { get { return Get("UI_General/FreeIAP"); } }
			public static string NA { get { return Get("UI_General/NA"); } }
			public static string Off { get { return Get("UI_General/Off"); } }
			public static string OKButton { get { return Get("UI_General/OKButton"); } }
			public static string On { get { return Get("UI_General/On"); } }
		}

		/// <summary>
		/// Challenge descriptions; callers replace "[num]" with the target count.
		/// </summary>
		public static class UI_SponsorChallenge
		{
			public static string AvoidTackleTotal { get { return Get("UI_SponsorChallenge/AvoidTackleTotal"); } }
			public static string BeastmodeActivationTotal { get { return Get("UI_SponsorChallenge/BeastmodeActivationTotal"); } }
			public static string DefendersKnockdOutTotal { get { return Get("UI_SponsorChallenge/DefendersKnockdOutTotal"); } }
			public static string DodgedMovingDummiesTotal { get { return Get("UI_SponsorChallenge/DodgedMovingDummiesTotal"); } }
			public static string EarntStarsTotal { get { return Get("UI_SponsorChallenge/EarntStarsTotal"); } }
			public static string FallingMovingDummiesTotal { get { return Get("UI_SponsorChallenge/FallingMovingDummiesTotal"); } }
			public static string JukeDodgeTotal { get { return Get("UI_SponsorChallenge/JukeDodgeTotal"); } }
			public static string JumpDodgeTotal { get { return Get("UI_SponsorChallenge/JumpDodgeTotal"); } }
			public static string JumpObstacleTotal { get { return Get("UI_SponsorChallenge/JumpObstacleTotal"); } }
			public static string PassTimeGatesTotal { get { return Get("UI_SponsorChallenge/PassTimeGatesTotal"); } }
			public static string RushedYardTotal { get { return Get("UI_SponsorChallenge/RushedYardTotal"); } }
			public static string SmashedGatesTotal { get { return Get("UI_SponsorChallenge/SmashedGatesTotal"); } }
			public static string SpinDodgeTotal { get { return Get("UI_SponsorChallenge/SpinDodgeTotal"); } }
			public static string TotalPointScore { get { return Get("UI_SponsorChallenge/TotalPointScore"); } }
			public static string TouchdownsScoredTotal { get { return Get("UI_SponsorChallenge/TouchdownsScoredTotal"); } }
			public static string TruckUnderBarsTotal { get { return Get("UI_SponsorChallenge/TruckUnderBarsTotal"); } }
		}

		public static class UI_Traits
		{
			/// <summary>
			/// Callers replace "[num]" with the trait tier.
			/// </summary>
			public static string LevelText { get { return Get("UI_Traits/LevelText"); } }
		}

		public static class UI_Video
		{
			public static string UnavailableDescription { get { return Get("UI_Video/UnavailableDescription"); } }
			public static string UnavailableTitle { get { return Get("UI_Video/UnavailableTitle"); } }
		}
	}
}
