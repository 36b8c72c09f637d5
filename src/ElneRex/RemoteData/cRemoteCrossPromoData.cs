using System;
using UnityEngine;

namespace ElneRex.RemoteData
{
	/// <summary>
	/// The game's cross-promo data (cCrossPromoCRC): at Start it loads the kept copy, then downloads
	/// a fresh one when cRemoteDataManager names a URL for it. New data means new promo assets:
	/// OnStartDownloadingAssets tells the displays to stop, then the video player rebuilds its
	/// catalog (no video file is fetched or played here).
	/// </summary>
	public class cRemoteCrossPromoData : cCrossPromoCRC
	{
		public static Action OnStartDownloadingAssets = delegate { };

		void Start()
		{
			Init();

			if (Main.RemoteDataManager != null && Main.RemoteDataManager.GetCRCCrossPromoPath().Length > 0)
			{
				RequestDownload();
			}
		}

		protected override void DataHasChanged()
		{
			base.DataHasChanged();

			DebugExtensions.LogCrossPromo("Cross-promo data changed, updating the promo assets");
			OnStartDownloadingAssets();
			if (Main.CrossPromoVideoPlayer != null)
			{
				Main.CrossPromoVideoPlayer.UpdateCatalog();
			}
		}
	}
}
