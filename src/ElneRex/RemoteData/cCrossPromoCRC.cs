using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using Facebook.MiniJSON;
using ElneRex.RemoteData;
using System.Collections.Generic;

namespace ElneRex.RemoteData
{
	/// <summary>
	/// Holds one cross-promo JSON blob. A downloaded copy in persistent data takes priority over
	/// the encrypted embedded copy in StreamingAssets.
	/// </summary>
	public class cCrossPromoCRC : MonoBehaviour
	{
		// Shared class for remote cross promo data - download and save to file
		// Inherit and perform other tasks in DataHasChanged
		[HideInInspector]
		public string m_SaveAsFileName = "CrossPromo001.dat";

		public enum eDownloadStatus
		{
			IDLE,
			DOWNLOADING,
		}
		protected eDownloadStatus m_DownloadStatus;
		string m_DownloadedCRCJson = string.Empty;

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public virtual void Init()
		{
			LoadSavedFile();
		}

		/// <summary>
		/// Determines whether this instance is downloading.
		/// </summary>
		/// <returns><c>true</c> if this instance is downloading; otherwise, <c>false</c>.</returns>
		public bool IsDownloading()
		{
			return m_DownloadStatus == eDownloadStatus.DOWNLOADING;
		}

		void NotifyRemoteDataProcessed()
		{
			m_DownloadStatus = eDownloadStatus.IDLE;
		}

		protected virtual void DataHasChanged()
		{
			// NotifyRemoteDataProcessed sets the same IDLE state, so subclasses that override
			// these methods still return to IDLE through it.
			m_DownloadStatus = eDownloadStatus.IDLE;
			NotifyRemoteDataProcessed();
		}

		protected virtual void DataHasNotChanged()
		{
			m_DownloadStatus = eDownloadStatus.IDLE;
			NotifyRemoteDataProcessed();
		}

		protected virtual void RemoteDataFailed()
		{
			m_DownloadStatus = eDownloadStatus.IDLE;
			NotifyRemoteDataProcessed();
		}

		/// <summary>
		/// Gets the DL file name.
		/// </summary>
		/// <returns>The DL file name.</returns>
		string GetDLFileName()
		{
			return GetDLFileNamePath() + m_SaveAsFileName;
		}

		protected string GetDLFileNamePath()
		{
			// The prefix is joined to the file name with no separator, giving a path like
			// "<persistentDataPath>/_crossPromo_CrossPromo001.dat".
			return Application.persistentDataPath + "/_crossPromo_";
		}

		protected string GetEmbeddedFileNamePath()
		{
			return Application.streamingAssetsPath + "/";
		}

		public Dictionary<string, object> ParseJsonString()
		{
			if (string.IsNullOrEmpty(m_DownloadedCRCJson))
			{
				return null;
			}

			return Json.Deserialize(m_DownloadedCRCJson) as Dictionary<string, object>;
		}

		/// <summary>
		/// Gets the data as a json format string.
		/// </summary>
		/// <returns>The json string.</returns>
		public string GetJsonString()
		{
			return m_DownloadedCRCJson;
		}

		public bool RequestDownload()
		{
			StartCoroutine(DoDownload());
			return true;
		}

		IEnumerator DoDownload()
		{
			m_DownloadStatus = eDownloadStatus.DOWNLOADING;
			string url = Main.RemoteDataManager.GetCRCCrossPromoPath();
			// An empty URL ends the download at once, back to IDLE.
			if (url.Length == 0)
			{
				DebugExtensions.LogCrossPromo("Can't download data as no URL is provided");
				m_DownloadStatus = eDownloadStatus.IDLE;
				yield break;
			}

			DebugExtensions.LogCrossPromo("Downloading CrossPromo crc from: " + url);

			// Add rnd at the end to avoid cached version
			if (Main.RemoteDataManager.m_AddRandomSeedToAvoidCache)
			{
				// A random query value makes the URL unique, so caches serve a fresh copy.
				int rnd = UnityEngine.Random.Range(10000000, 999999999);
				url += "?rnd=" + rnd.ToString();
			}

			using WWW request = new WWW(url);
			yield return request;
			// On a failed request the old data is kept and nothing is saved.
			if (!request.isDone || !string.IsNullOrEmpty(request.error))
			{
				DebugExtensions.LogCrossPromo("Error in request to " + url + ". Response is: " + request.error);
				RemoteDataFailed();
				yield break;
			}

			try
			{
				SetData(request.text);

				// Saves with BinaryWriter.Write(string), a length-prefixed string, which
				// LoadSavedFile reads back with ReadString.
				SaveAsFile(GetDLFileName(), m_DownloadedCRCJson);
				DataHasChanged();
			}
			catch
			{
			}

			// Also reached when saving or DataHasChanged throws, because the exception is
			// swallowed.
			m_DownloadStatus = eDownloadStatus.IDLE;
			yield break;
		}

		void LoadSavedFile()
		{
			if (m_SaveAsFileName.Length > 0)
			{
				string dlFile = GetDLFileName();
				if (File.Exists(dlFile))
				{
					try
					{
						// A corrupt or empty saved file is logged and skipped, and the embedded
						// file is loaded instead.
						using (BinaryReader binaryReaderFile = new BinaryReader(File.Open(dlFile, FileMode.Open)))
						{
							string result = binaryReaderFile.ReadString();
							if (result.Length > 0)
							{
								SetData(result);
							}
						}
					}
					catch
					{
						DebugExtensions.LogCrossPromo("Error trying to load saved downloaded file");
					}
				}
				if (string.IsNullOrEmpty(m_DownloadedCRCJson))
				{
					// No downloaded data was loaded, so load the embedded version
					string fullFileName = Application.streamingAssetsPath + "/EmbeddedRemoteData_" + m_SaveAsFileName;

					// Load embedded file, decrypt and set data

					string decrypted = string.Empty;
					byte[] buffer = null;
					try
					{
						if (Application.platform == RuntimePlatform.Android)
						{
							WWW wwwStreamingFile = new WWW(fullFileName);
							// Busy-waits on the main thread until the load finishes.
							while (!wwwStreamingFile.isDone)
							{
								// Blocking, but it's ok since we can't really go further without this data
							}
							if (string.IsNullOrEmpty(wwwStreamingFile.error))
							{
								buffer = wwwStreamingFile.bytes;
							}
						}
						else
						{
							if (File.Exists(fullFileName))
							{
								buffer = File.ReadAllBytes(fullFileName);
							}
						}

						if (buffer != null && buffer.Length > 0)
						{
							// The key is the Base64-decoded game ID from RalsaTro.
							byte[] _decryptionKey = Convert.FromBase64String(RalsaTro.GetUniqueGameID());
							MemoryStream encryptedStream = new MemoryStream(buffer, 0, buffer.Length);
							using (CryptoStream decryptedStream = StreamEncryption.CreateDecryptionStream(_decryptionKey, encryptedStream))
							{
								StreamReader reader = new StreamReader(decryptedStream);
								decrypted = reader.ReadToEnd();
								decryptedStream.Close();
							}
							encryptedStream.Close();
						}
					}
					catch (FileNotFoundException)
					{
					}

					if (!string.IsNullOrEmpty(decrypted))
					{
						SetData(decrypted);
					}
					else
					{
						DebugExtensions.LogCrossPromo("No file exists with filename " + dlFile + "\nand could not load embedded file");
					}
				}
			}
		}

		protected void SaveAsFile(string filename, string text)
		{
			if (m_SaveAsFileName.Length > 0)
			{
				try
				{
					// FileMode.Create truncates any existing file, so a partial write replaces the
					// previous good copy.
					using (BinaryWriter binaryFile = new BinaryWriter(File.Open(filename, FileMode.Create)))
					{
						binaryFile.Write(text);
						binaryFile.Close();
					}
				}
				catch
				{
					DebugExtensions.LogCrossPromo("Error trying to save downloaded file");
				}
			}
		}

		protected void SaveBinaryFile(string filename, byte[] buffer)
		{
			try
			{
				using (BinaryWriter binaryFile = new BinaryWriter(File.Open(filename, FileMode.Create)))
				{
					binaryFile.Write(buffer);
					binaryFile.Close();
				}
			}
			catch
			{
				DebugExtensions.LogCrossPromo("Error trying to save downloaded file: " + filename);
			}
		}

		public void SetData(string dataText)
		{
			m_DownloadedCRCJson = dataText;
		}
	}

}
