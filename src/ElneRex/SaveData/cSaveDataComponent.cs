/*
 * Saves a serializable save-data object to a file under Unity's persistent data path with
 * BinaryFormatter and reads it back, optionally through a CryptoStream whose key is Base64-decoded
 * from RalsaTro.GetUniqueGameID(). Each save, load and delete is wrapped in virtual Before/After
 * hooks that subclasses may override. On load, the deserialized object is handed to the subclass's
 * ObjectToSaveData, which stores it as m_SaveData. A failed load is logged, the unreadable file is
 * copied to a ".corrupt" sibling, and AfterLoad still runs. Helpers also turn serializable objects
 * into Base64 strings and back.
 */
using System;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;

namespace  ElneRex.SaveData
{
/////////////////////////////////////////////////////////////////////////
	public abstract class cSaveDataComponent : MonoBehaviour
	{
		/// <summary>
		/// LoadFile picks its decryption path from this flag alone, so it must match the setting
		/// the file was written with.
		/// </summary>
		public bool m_UseEncryption;
		public string m_SaveKey = string.Empty;

		public string	SaveKey						{ get { return m_SaveKey; } }

		protected cSaveData	m_SaveData;
		public	  cSaveData	SaveData					{ get { return m_SaveData;			} set { m_SaveData = value;			} }

		protected cSaveData	m_DownloadedSaveData;
		public	  cSaveData	DownloadedSaveData			{ get { return m_DownloadedSaveData;} set { m_DownloadedSaveData = value;} }

		protected bool		 m_HasDownloadedSaveData;

////////////////////////////////////////////////////////////////////////////
		public enum eDataSyncType
		{
			NO_SYNC				=	0,
			SERIALIZE_WHOLE_CLASS,
			MANUALLY_SELECT_DATA,
		}
////////////////////////////////////////////////////////////////////////////
		public enum eDataSyncReceivedAction
		{
			IGNORE	=	0,
			REPLACE_DATA_IMMEDIATLY,
			REPLACE_DATA_WHEN_REQUESTED,
		}
////////////////////////////////////////////////////////////////////////////////
		[Serializable]
		public class cSaveData
		{
			public cSaveData() {}
			
			/// <summary>
			/// Copies the whole object graph by serializing it to memory, rewinding to position 0
			/// and deserializing; every object reached from obj must be [Serializable] or Serialize
			/// throws.
			/// </summary>
			public static T DeepClone<T>(T obj)
			{
				using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
				{
					var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					formatter.Serialize(ms, obj);
					ms.Position = 0;
					return (T)formatter.Deserialize(ms);
				}
			}
		}

		/// <summary>
		/// LoadFile calls this with the freshly deserialized object; implementations store it as
		/// m_SaveData, usually after a cast to their own save type.
		/// </summary>
		public abstract void ObjectToSaveData(object obj);

		const int keySize = 256;
		const int ivSize = 16;
		
		/// <summary>
		/// The GameObject survives scene loads only if Main.SaveDataManager is already set when
		/// this runs.
		/// </summary>
		void Awake()
		{
			if (Main.SaveDataManager != null)
			{
				DontDestroyOnLoad(this.gameObject);
			}
		}

		protected virtual void BeforeSave()
		{

		}

		protected virtual void AfterSave()
		{
			
		}

		protected virtual void BeforeLoad()
		{
			
		}
		
		protected virtual void AfterLoad()
		{
			
		}

		protected virtual void BeforeDelete()
		{
			
		}

		protected virtual void AfterDelete()
		{
			
		}

		public void SaveFile(string fileName)
		{
			BeforeSave();

			if (m_UseEncryption)
			{
				// File.Create truncates any existing file of the same name before the new data is
				// written.
				using (System.IO.FileStream file = System.IO.File.Create(Application.persistentDataPath + "/" + fileName))
				{
					// LoadFile decodes the same string, so it must stay the same between a save
					// and a later load for the file to be read back.
					var keyBytes = Convert.FromBase64String(RalsaTro.GetUniqueGameID());

					// Serializing inside this using disposes the crypto stream, which writes its
					// final block, before the file stream is closed.
					using (CryptoStream cryptoStream = StreamEncryption.CreateEncryptionStream(keyBytes, file))
					{
						BinaryFormatter formatter = new BinaryFormatter();
						formatter.Serialize(cryptoStream, SaveData);
					}
					
					file.Close (); 
				}
			}
			else
			{
				BinaryFormatter formatter = new BinaryFormatter();
				using (System.IO.FileStream file = System.IO.File.Create(UnityEngine.Application.persistentDataPath + "/" + fileName))
				{
					formatter.Serialize(file, SaveData);
				}
			}

			AfterSave();
		}
		
		public void LoadFile(string fileName)
		{
			BeforeLoad();

			// The try catches a missing file, because FileMode.Open throws when the path does not
			// exist, as well as undecryptable or undeserializable content and a cast failure in
			// ObjectToSaveData.
			try
			{
				if (m_UseEncryption)
				{
					using (System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open))
					{
						var keyBytes = Convert.FromBase64String(RalsaTro.GetUniqueGameID());
						
						using (CryptoStream cryptoStream = StreamEncryption.CreateDecryptionStream(keyBytes, file))
						{
							BinaryFormatter formatter = new BinaryFormatter();
							object obj = formatter.Deserialize(cryptoStream);

							ObjectToSaveData(obj);

							file.Close(); 
						}
					}
				}
				else
				{
					BinaryFormatter formatter = new BinaryFormatter();
					using (System.IO.FileStream file = System.IO.File.Open(UnityEngine.Application.persistentDataPath + "/" + fileName, FileMode.Open))
					{
						object obj = formatter.Deserialize(file);
						ObjectToSaveData(obj);
					}
				}
			}
			catch (Exception e)
			{
				// The unreadable file is kept beside it, so the next save does not overwrite the only copy.
				Debug.LogError("Save file " + fileName + " could not be loaded: " + e.Message);
				// Passing true overwrites any earlier ".corrupt" copy of the same file.
				File.Copy(Application.persistentDataPath + "/" + fileName, Application.persistentDataPath + "/" + fileName + ".corrupt", true);
			}

			// After a failed load, m_SaveData keeps whatever value it held before LoadFile was
			// called.
			AfterLoad();
		}


		public void DeleteFile(string fileName)
		{
			BeforeDelete();

			// File.Delete does not throw when the file is already absent.
			System.IO.File.Delete(Application.persistentDataPath + "/" + fileName);

			AfterDelete();
		}

		protected string SerializeObjectToString(object o)
		{
			// Only the top-level type is checked; a non-serializable field further down still
			// makes Serialize throw.
			if (!o.GetType().IsSerializable)
				return null;
			
			using (MemoryStream m = new MemoryStream())
			{
				new BinaryFormatter().Serialize(m, o);
				return Convert.ToBase64String(m.ToArray());
			}
		}
		
		protected object DeserializeObjectFromString(string str)
		{
			// The input must be Base64 text, such as the output of SerializeObjectToString; other
			// text makes FromBase64String throw FormatException.
			byte[] data = Convert.FromBase64String(str);
			using (MemoryStream m = new MemoryStream(data))
			{
				return new BinaryFormatter().Deserialize(m);
			}
		}

		public string GetXMLSerialisationString()
		{
			return "Can't get xml serialsation in non editor builds";
		}

	}
}
