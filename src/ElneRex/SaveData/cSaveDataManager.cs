/*
 * Loads and saves game data held by save components on the same GameObject, one file per
 * component, named from a prefix, the component's key and an extension. Start collects the
 * components once and checks that their keys are distinct and non-empty. If the check passes, it
 * loads every file that exists and raises OnGameDataStart; if it fails, nothing is loaded. A full
 * save writes every component, raises the int version kept in PlayerPrefs and raises
 * OnGameDataSaved. Full saves run on application pause and, optionally, on store currency changes.
 * The keyed overloads act on the first component whose key matches.
 */
namespace ElneRex.SaveData
{
    using System.Collections.Generic;
    using UnityEngine;

    using Soomla.Store;
    using System;

    public class cSaveDataManager : MonoBehaviour
    {
        /// <summary>
        /// Null until Start registers the components. Entries can be null, and most loops skip
        /// them.
        /// </summary>
        private cSaveDataComponent[] m_SaveDataComponents;
        /// <summary>
        /// Guards RegisterSaveDataComponents so GetComponents runs only once per manager.
        /// </summary>
        private bool m_RegistrationComplete = false;

        // Version Key that will remain unencrypted in player prefs, so that when saving progress, it can at at least remain somewhat backup-able
        private const string m_SaveDataVersionKey = "savedata_ver";
        /// <summary>
        /// Stays 0 until Awake reads a stored value. Each full save writes it back raised by one.
        /// </summary>
        private int m_SaveDataVersion;


        // more fun public variables
        public string m_SaveFilePrefix = "ffsvg01"; // versioning due to changing data format
        public string m_FileExtension = "ffg";

        public bool m_SavePlayerPrefsToo = true;
        public bool m_SaveGameOnPurchaseEvent = true;

        // Triggers
        public static System.Action OnGameDataStart = () => {};
        public static System.Action OnGameDataSaved = () => {};
        public static System.Action OnGameDataLoaded = () => {};

		// Use this for initialization
		void Awake ()
        {
            Main.SaveDataManager = this;
            // Set in Awake so it is already in place when Start performs the first load.
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            // On first run 0 is stored. The field already holds 0 by default, so both sides agree.
            if (PlayerPrefs.HasKey(m_SaveDataVersionKey))
            {
                m_SaveDataVersion = PlayerPrefs.GetInt(m_SaveDataVersionKey);
            }
            else
            {
                PlayerPrefs.SetInt(m_SaveDataVersionKey, 0);
            }
        }

        /// <summary>
        /// pauseStatus is not checked, so pausing and resuming each write every file.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            SaveGame();
        }

		// Use this for initialization
        void Start ()
        {
            if (m_SaveGameOnPurchaseEvent)
            {
                StoreEvents.OnCurrencyBalanceChanged += OnCurrencyChanged;
            }

            RegisterSaveDataComponents();

            // Loading and OnGameDataStart happen only when the key check passes. Later saves still
            // write the registered components.
            if (CheckForDuplicates())
            {
                LoadSaveGame();
                OnGameDataStart();
            }
        }

        void OnDestroy()
        {
            if (m_SaveGameOnPurchaseEvent)
            {
                StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyChanged;
            }
        }

        private void OnCurrencyChanged(VirtualCurrency vc, int balance, int amountAdded)
        {
            // The flag is checked again here, so clearing it at runtime stops these saves even
            // though the handler stays subscribed.
            if (m_SaveGameOnPurchaseEvent)
            {
                SaveGame();
            }
        }
        
        private void RegisterSaveDataComponents()
        {
            if (m_RegistrationComplete == false)
            {
                m_SaveDataComponents = GetComponents<cSaveDataComponent>();
                m_RegistrationComplete = true;
            }
        }

        /// <summary>
        /// Stops at the first bad key and logs it. For example, keys "stats", "stats" fail on the
        /// second component, and a key "" fails on its own. Null entries are ignored.
        /// </summary>
        private bool CheckForDuplicates()
        {
            List<string> idsFound = new List<string>();
            int numComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numComponents; ++i)
            {
                if (m_SaveDataComponents[i] == null)
                {
                    continue;
                }

                if (idsFound.Contains(m_SaveDataComponents[i].SaveKey))
                {
                    Debug.LogError("A duplicate save game component with game key " + m_SaveDataComponents[i].SaveKey + " has been found");
                    return false;
                }

                if (m_SaveDataComponents[i].SaveKey.Length == 0)
                {
                    Debug.LogError("Save Data must have a key set");
                    return false;
                }

                idsFound.Add(m_SaveDataComponents[i].SaveKey);
            }

            return true;
        }

        /// <summary>
        /// With the default values and the key "stats", this gives "ffsvg01_stats.ffg".
        /// </summary>
        private string GetFileName(cSaveDataComponent saveDataComponent)
        {
            return m_SaveFilePrefix + "_" + saveDataComponent.SaveKey + "." + m_FileExtension;
        }

        public int GetSaveDataVersion()
        {
            return m_SaveDataVersion;
        }

        /// <summary>
        /// Without commit the value sits in PlayerPrefs memory until some later PlayerPrefs.Save
        /// writes it.
        /// </summary>
        public void SetSaveDataVersion(int versionNum, bool commit = false)
        {
            m_SaveDataVersion = versionNum;
            PlayerPrefs.SetInt(m_SaveDataVersionKey, versionNum);

            if (commit == true)
            {
                PlayerPrefs.Save();
            }
        }

        public void SaveGame()
        {
            if (m_SaveDataComponents == null)
            {
                return;
            }

            int numComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numComponents; ++i)
            {
                if (m_SaveDataComponents[i] == null)
                {
                    continue;
                }

                SaveGame(m_SaveDataComponents[i]);
            }

            // The version goes up once per full save, for example from 4 to 5, whatever the number
            // of components written.
            SetSaveDataVersion(m_SaveDataVersion + 1);

            // When this flag is false, the new version reaches disk only if something else saves
            // PlayerPrefs.
            if (m_SavePlayerPrefsToo)
            {
                PlayerPrefs.Save();
            }

            OnGameDataSaved();
        }

        /// <summary>
        /// Each component deletes its own file. The version, PlayerPrefs and the events are left
        /// untouched.
        /// </summary>
        public void DeleteSave()
        {
            if (m_SaveDataComponents == null)
            {
                return;
            }

            int numComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numComponents; ++i)
            {
                if (m_SaveDataComponents[i] == null)
                {
                    continue;
                }

                string fileName = GetFileName(m_SaveDataComponents[i]);

                m_SaveDataComponents[i].DeleteFile(fileName);
            }
        }

        /// <summary>
        /// Writes one component only: there is no version bump, no PlayerPrefs flush and no
        /// OnGameDataSaved. String.Compare here is case-sensitive and culture-sensitive.
        /// </summary>
        public void SaveGame(string key)
        {
            if (m_SaveDataComponents == null)
            {
                return;
            }

            int numComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numComponents; ++i)
            {
                if (m_SaveDataComponents[i] == null)
                {
                    continue;
                }

                if (String.Compare(m_SaveDataComponents[i].SaveKey, key) == 0)
                {
                    SaveGame(m_SaveDataComponents[i]);
                    break;
                }
            }
        }

        public void SaveGame(cSaveDataComponent saveDataComponent)
        {
            string fileName = GetFileName(saveDataComponent);
            saveDataComponent.SaveFile(fileName);
        }

        /// <summary>
        /// Loads every registered component, then raises OnGameDataLoaded once after all of them.
        /// </summary>
        public void LoadSaveGame()
        {
            foreach (cSaveDataComponent saveDataComponent in m_SaveDataComponents)
            {
                LoadSaveGame(saveDataComponent);
            }

            OnGameDataLoaded();
        }

        public void LoadSaveGame(string key)
        {
            int numComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numComponents; ++i)
            {
                if (m_SaveDataComponents[i] == null)
                {
                    continue;
                }

                if (String.Compare(m_SaveDataComponents[i].SaveKey, key) == 0)
                {
                    LoadSaveGame(m_SaveDataComponents[i]);
                    break;
                }
            }
        }

        public void LoadSaveGame(cSaveDataComponent saveDataComponent)
        {
            string fileName = GetFileName(saveDataComponent);

            // When no file exists under persistentDataPath, the component keeps whatever data it
            // already holds.
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + fileName))
            {
                saveDataComponent.LoadFile(fileName);
            }
        }

        /// <summary>
        /// Returns the first component whose key matches, or null when none does.
        /// </summary>
        public cSaveDataComponent GetSaveDataComponent(string key)
        {
            int numComponents = m_SaveDataComponents.Length;

            for (int i = 0; i < numComponents; ++i)
            {
                if (m_SaveDataComponents[i] == null)
                {
                    continue;
                }

                if (String.Compare(m_SaveDataComponents[i].SaveKey, key) == 0)
                {
                    return m_SaveDataComponents[i];
                }
            }

            return null;
        }
	}
}
