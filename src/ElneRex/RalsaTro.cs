/*
 * Bridges the game to Android platform services through one MonoBehaviour that registers itself on
 * Awake, reads build version data from an XML asset, and polls Unity's reachability every three
 * seconds to raise OnReachabilityChanged. Native alerts go through ShowNativeAlert, which records
 * the alert type and sets a showing flag. The native side later reports the pressed button to
 * onNativeAlertCallback, which uses that recorded type to decide whether to open settings or the
 * store, then clears the flag. Other native results, such as reachability, safe area, image saving
 * and ReplayKit, arrive as methods taking a string. Static helpers produce a per-install ID kept
 * in a text file and a per-app key derived from the application identifier.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Xml;
using System.Text;
using System.Text.RegularExpressions;

namespace ElneRex
{

    /// <summary>
    /// Holds state that both the polling path and native callbacks write: m_OnlineStatus is set by
    /// UnityReachabilityCheck and by onReachabilityChanged, so whichever ran last decides what
    /// IsOnline reports.
    /// </summary>
    public class RalsaTro : MonoBehaviour
    {
        /// <summary>
        /// The integer values matter because onReachabilityChanged casts the number string it
        /// receives straight to this enum, so "1" becomes ONLINE_STATUS_WIFI and "2" becomes
        /// ONLINE_STATUS_3G.
        /// </summary>
        public enum eOnlineStatus {
			ONLINE_STATUS_NONE = 0,
			ONLINE_STATUS_WIFI = 1,
			ONLINE_STATUS_3G = 2
		};

		/// <summary>
		/// Starts as an empty delegate so it can be invoked without a null check. The second
		/// argument is true when the previous status was offline, which lets listeners react to
		/// coming back online.
		/// </summary>
		public static Action<eOnlineStatus,bool> OnReachabilityChanged = delegate { };

		// Online
		private eOnlineStatus m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_NONE;

		// Versioning
		public  TextAsset m_VersionXML = null;
		
		/// <summary>
		/// Filled from the P4 node by ReadVersionXML. It stays 0 when the node is missing, and is
		/// set to 0 when the node is not an integer, because int.TryParse writes 0 on failure.
		/// </summary>
		private int m_P4Version = 0;
					
		[Tooltip("If you want to use I2 transalation, tick this. It'll be automatically turned off if I2 isn't deined in the player Scripting Define Symbols")]
		public bool m_UseI2Transalation = true;
		
		public string m_iOS_AppID = "000000000";
		public string m_GameName = "Agent Dash";
		
		// System Messages
		
		public enum eNativeMessageType {
			NATIVE_MESSAGE_STANDARD = 0,
			NATIVE_MESSAGE_GO_TO_SETTINGS = 1,
			NATIVE_MESSAGE_FORCE_UPDATE_VERSION = 2,
			NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION = 3,
			NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE = 4,
		}
		
		/// <summary>
		/// Set by each ShowNativeAlert call and read by onNativeAlertCallback to decide what a
		/// pressed button means, so it must describe the alert currently on screen.
		/// </summary>
		private eNativeMessageType m_LastNativeMessageType = eNativeMessageType.NATIVE_MESSAGE_STANDARD;
		
		
		
		/// <summary>
		/// Decides in onImageSaveFailed whether a Settings button is offered. It is set once in
		/// Awake from _CanOpenSettings, which returns true here.
		/// </summary>
		private bool m_CanAccessOSSettings = false;
		
		[Serializable]
        public class cCoreSpotlightSetup
        {
            public string m_Title;
            [Tooltip("If using a custom image, it needs to be copied into the xcode project. Default is AppIcon76x76 which will use the App Icon ")]
            public string m_Image = "AppIcon76x76";
            public string[] m_AlternateNames;
            public string m_description;
            public string[] m_Keywords;
        }
        public cCoreSpotlightSetup[] m_CoreSpotlightSetup;
        
        // Native Message Handling
        private bool m_ShowingNativeMessage = false; // used to prevent multiple popup messages showing from the responses to native code
        
        // Online Monitoring
        private NetworkReachability m_AppReachability;
        
        
        // Social
        private bool m_FacebookAppInstalled = false;
        /// <summary>
        /// Lets IsFacebookAppInstalled keep the first package lookup and query the package manager
        /// again only when forceRefresh is true.
        /// </summary>
        private bool m_HasCheckedForFacebookAppInstalled = false;
        
		
        /// <summary>
        /// Sets up state that other members read later: the settings flag, then the version string
        /// from the XML asset, then search terms. Reachability polling is scheduled last; it first
        /// fires after 3 seconds and then every 3 seconds. InvokeRepeating finds
        /// UnityReachabilityCheck by its string name, so renaming that method stops the polling
        /// without any compile error.
        /// </summary>
        void Awake()
        {
            // Registers this instance globally. A second RalsaTro would replace the reference.
            Main.RalsaTro = this;
			
			m_CanAccessOSSettings = _CanOpenSettings();

			ReadVersionXML();
			
			// Spotlight
			SpotlightRegisterSearchTerms();
			
			// Monitors the Unity internet reacbility
			InvokeRepeating("UnityReachabilityCheck", 3, 3);
        }
		
		/// <summary>
		/// Tags each message with the component name before handing it to the Android helper.
		/// </summary>
		public static void TimestampLog(string message) {
			RalsaTro_AndroidJava.TimestampLog("RalsaTro", message);
		}

		private void _EnableUserNotification(bool bRegisterForRemoteNotifications) {
            // depricated, don't think this is needed anymore
        }
       
        /// <summary>
        /// Asks the Android NotificationManager through JNI whether notifications are enabled. When
        /// they are off and respondToNoPermissions is true, it shows the go-to-settings alert via
        /// onDontHaveUserNotificationPermissions. Java exceptions from these calls are caught and
        /// ignored, so no alert appears in that case.
        /// </summary>
        private void _CheckUserNotificationPermissions(bool respondToNoPermissions) {
            AndroidJavaObject currentActivity = RalsaTro_AndroidJava.GetCurrentActivity();
            try {
                AndroidJavaObject notificationManager = currentActivity.Call<AndroidJavaObject>("getSystemService", "notification");
                bool areNotificationsEnabled = notificationManager.Call<bool>("areNotificationsEnabled");
                if (areNotificationsEnabled == false) {
                    if (respondToNoPermissions == true) {
                        onDontHaveUserNotificationPermissions("");
                    }
                }
            }
            catch (AndroidJavaException) {
            }
        }
        
        private bool _CanOpenSettings() {
			return true; // on android we can always access settings so always return true
        }
        /// <summary>
        /// Starts the system settings screen with an intent for the general settings action. A Java
        /// failure is logged against this component instead of being thrown, so callers such as
        /// onNativeAlertCallback carry on and still clear their state.
        /// </summary>
        private void _OpenSettings() {
			try {
                AndroidJavaObject currentActivity = RalsaTro_AndroidJava.GetCurrentActivity();
                AndroidJavaObject intentSettings = new AndroidJavaObject("android.content.Intent", "android.settings.SETTINGS");
                currentActivity.Call("startActivity", intentSettings);
            }
            catch (AndroidJavaException e) {
                // if we can't open the intent, assume we can't open settings
				Debug.LogException(e, this);
            }
        }
        
        /// <summary>
        /// The single-button variant passes null as the second button to the shared Android helper.
        /// </summary>
        private void _ShowNativeAlert(string title, string message, string cancelButton) {
            RalsaTro_AndroidJava.ShowNativeAlert(title, message, cancelButton, null);
        }

        private void _ShowNativeAlertTwoButtons(string title, string message, string cancelButton, string otherButton) {
            RalsaTro_AndroidJava.ShowNativeAlert(title, message, cancelButton, otherButton);
        }

        private void _ShowShareSheet(string title, string subject, byte[] encodedImage, string url) {
            RalsaTro_AndroidJava.ShowShareSheet(title, subject, encodedImage, url);
        }

        /// <summary>
        /// Asks the package manager for a launch intent for the Facebook package; a non-null intent
        /// is taken to mean the app is installed. IsFacebookAppInstalled caches the answer.
        /// </summary>
        private bool _IsFacebookAppInstalled() {
            AndroidJavaObject currentActivity = RalsaTro_AndroidJava.GetCurrentActivity();
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launchIntent = RalsaTro_AndroidJava.CallNullableMethod(packageManager, "getLaunchIntentForPackage", "com.facebook.katana");

            if (launchIntent != null) {
                return true;
            }
            else {
                return false;
            }
        }
        
        /// <summary>
        /// Uses the same launch-intent test as _IsFacebookAppInstalled for any package name, with
        /// no caching.
        /// </summary>
        private bool _IsAppInstalled(string packageName) {
            AndroidJavaObject currentActivity = RalsaTro_AndroidJava.GetCurrentActivity();
            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            AndroidJavaObject launchIntent = RalsaTro_AndroidJava.CallNullableMethod(packageManager, "getLaunchIntentForPackage", packageName);

            if (launchIntent != null) {
                return true;
            }
            else {
                return false;
            }
        }

        public string APP_IN_STORE_URL {
            get {
                return URLBuilder.GetAppInStoreURL(this);
            }
        }
        
        /// <summary>
        /// Returns the same store URL as APP_IN_STORE_URL.
        /// </summary>
        public string RATE_APP_URL {
            get {
                return URLBuilder.GetAppInStoreURL(this);
            }
        }
        
        public string SHARE_APP_URL {
            get {
                return URLBuilder.GetShareAppURL(this);
            }
        }
        
        /// <summary>
        /// Compares against the last value seen so listeners hear only about changes.
        /// m_AppReachability starts at the enum default, NotReachable. If the device is online at
        /// the first poll, the event fires with wasOffline true; if it starts offline, nothing
        /// fires until the state changes. Example: a previous value of NotReachable and a current
        /// value of ReachableViaLocalAreaNetwork give OnReachabilityChanged(ONLINE_STATUS_WIFI,
        /// true).
        /// </summary>
        private void UnityReachabilityCheck() {
            if (Application.internetReachability != m_AppReachability) {
				bool wasOffline = false;
                if (m_AppReachability == NetworkReachability.NotReachable) {
                    wasOffline = true;
                }
                // Overwritten only after wasOffline has been computed from the old value.
                m_AppReachability = Application.internetReachability;
				switch (m_AppReachability)
				{
					case NetworkReachability.ReachableViaLocalAreaNetwork:
						// Wifi
						m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_WIFI;
						break;
					case NetworkReachability.ReachableViaCarrierDataNetwork:
						// 3G
						m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_3G;
						break;
					// Covers NotReachable and any other value, all of which count as offline.
					default:
						m_OnlineStatus = eOnlineStatus.ONLINE_STATUS_NONE;
						break;
				}
				
				OnReachabilityChanged(m_OnlineStatus, wasOffline);
            }
        }
        
        private string m_BundleVersion = string.Empty;
        
        /// <summary>
        /// Parses the Version root of the XML asset into m_P4Version and m_BundleVersion. Missing
        /// or non-numeric version nodes count as 0. Malformed XML makes LoadXml throw an
        /// XmlException, which is not caught here and so escapes from Awake. With no Version root,
        /// the previous bundle version is kept.
        /// </summary>
        public void ReadVersionXML() {
            
            if (m_VersionXML != null)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(m_VersionXML.text);
                XmlNode node;
                XmlNode rootNode = xmlDoc.SelectSingleNode("Version");
                if (rootNode != null) 
				{
                    if ((node = rootNode.SelectSingleNode("P4")) != null)
					{
						int.TryParse(node.InnerText, out m_P4Version);
                    }
                    
                    // The slots hold major, minor, build and the TestFlight number in that order,
                    // matching the format placeholders {0} to {3}.
                    int[] versionComponents = new int[4];
                    if ((node = rootNode.SelectSingleNode("StringVersionMajor")) != null)
					{
                        int.TryParse(node.InnerText, out versionComponents[0]);
                    }
                        
                    if ((node = rootNode.SelectSingleNode("StringVersionMinor")) != null) 
					{
                        int.TryParse(node.InnerText, out versionComponents[1]);
                    }
                            
                    if ((node = rootNode.SelectSingleNode("StringVersionBuild")) != null) 
					{
                        int.TryParse(node.InnerText, out versionComponents[2]);
                    }
                            
                    if ((node = rootNode.SelectSingleNode("TestFlightVersion")) != null) 
					{
                        int.TryParse(node.InnerText, out versionComponents[3]);
                    }
                            
                    string format = "";
                    // A zero build number is left out. Major 1, minor 4, build 0 and TestFlight 7
                    // give "1.4 (7)", while build 2 gives "1.4.2 (7)".
                    if (versionComponents[2] == 0) 
					{
                        format = "{0}.{1} ({3})";
                    } 
					else 
					{
                        format = "{0}.{1}.{2} ({3})";
                    }
                    m_BundleVersion = string.Format(format, versionComponents[0], versionComponents[1], versionComponents[2], versionComponents[3]);
                }
            }
            else {
                // Without the asset, m_BundleVersion stays empty unless onGetBundleVersion
                // supplies a value.
                Debug.LogError("Unable to read Versions XML! Ensure this is assigned in the RalsaTro component");
            }
            
        }

		public void EnableScreenEdgeProtection(bool enable) {
			
		}
		
		/// <summary>
		/// Returns false in every case, so callers always see the native review as not requested.
		/// </summary>
		public bool RequestNativeAppReview() {
            return false;
        }

		/// <summary>
		/// Reads the ID of the default Java TimeZone; the using block disposes the
		/// AndroidJavaClass. The initial "Unknown" is replaced by whatever getID returns.
		/// </summary>
		public string GetNativeTimeZone() {
			string result = "Unknown";
			using (AndroidJavaClass timeZone = new AndroidJavaClass("java.util.TimeZone")) {
                AndroidJavaObject timeZoneInfo = timeZone.CallStatic<AndroidJavaObject>("getDefault");
                result = timeZoneInfo.Call<string>("getID");    // likely returns Continent/City but could return a TimeZone3 code ie: BST
            }
			return result;
		}
		
		/// <summary>
		/// Returns the configured iOS store ID field on every platform.
		/// </summary>
		public string GetAppID() {
			return m_iOS_AppID;
        }

        private static string m_UniqueGameID = string.Empty;
        /// <summary>
        /// Returns a per-install GUID string in the hyphenated "D" form, kept in a text file under
        /// persistentDataPath. If the file's first line is missing or is not a GUID, the file is
        /// deleted and a new GUID is made; because the file is then absent, the new GUID is written
        /// back. If opening or reading the file throws, the file is left as it is and a fresh GUID
        /// is returned without being saved, so repeated calls in that state each return a new GUID.
        /// Write failures are swallowed too, returning an ID that was not stored.
        /// </summary>
        public static string GetUniqueID() {
            string filePath = Application.persistentDataPath + "/fauid.txt";
            string uniqueID = null;
            if (File.Exists(filePath)) {
                StreamReader sr = null;
                bool saveID = false;
                try {
                    sr = File.OpenText(filePath);
					string str = sr.ReadLine();

					if (str == null) {
						saveID = true;
					} else {
						try {
							// The Guid constructor accepts several text layouts, and reformatting
							// with "D" normalises the returned string. The file itself is not
							// rewritten.
							Guid id = new Guid(str);
							uniqueID = id.ToString("D");
						} catch (SystemException) {
							saveID = true;
						}
					}
                } 
				catch (SystemException)
				{
                } 
				finally 
				{
                    if (sr != null) {
                        sr.Close();
                    }
                }

				if (saveID) {
					try {	// erase possibly bogus file
						File.Delete(filePath);
					} catch (SystemException) {
					}
				}
            }

            // Generate a new ID?
            if (uniqueID == null) {
                uniqueID = Guid.NewGuid().ToString("D");
            }
            
            // Save new or migrated ID?
            if (!File.Exists(filePath)) {
                StreamWriter sw = null;
                try {
                    sw = File.CreateText(filePath);
                    sw.WriteLine(uniqueID);
                } catch (SystemException) {
                } finally {
                    if (sw != null) {
                        sw.Close();
                    }
                }
            }

            return uniqueID;
        }
        
        /// <summary>
        /// Derives 32 bytes from the application identifier. Its CRC32 checksum seeds
        /// cRandomNumberGenerator, each byte is bits 5 to 12 of one Random() result, and the bytes
        /// are Base64-encoded into a 44-character string. The result is cached in m_UniqueGameID,
        /// so only the first call does the work. Changing the identifier, the checksum, the
        /// generator or the shift changes the key used for existing save data.
        /// </summary>
        public static string GetUniqueGameID() {
            // This key is used to seed the encryption system for save data, it has to be consistent across case restarts but different from other games.
            if (string.IsNullOrEmpty(m_UniqueGameID) == true) {
                string identifer = Application.identifier;
                
                Crc32 crc = new Crc32();
                int seed = (int)crc.ComputeChecksum(Encoding.ASCII.GetBytes(identifer));
                cRandomNumberGenerator random = new cRandomNumberGenerator(seed);
                byte[] byteArray = new byte[32];
                for (int i = 0; i < 32; ++i) {
                    byteArray[i] = (byte)((random.Random() >> 5) & 0xFF);
                }
                
                m_UniqueGameID = Convert.ToBase64String(byteArray);
            }
            
            return m_UniqueGameID;
        }

		public static void OpenElneRexOnAppStore() {
			URLBuilder.ShowMoreGames();
		}

        
        /// <summary>
        /// Any status other than NONE counts as online, including integers outside the enum that
        /// onReachabilityChanged stored.
        /// </summary>
        public bool IsOnline() {
            if (m_OnlineStatus == eOnlineStatus.ONLINE_STATUS_NONE) {
                return false;
            }else {
                return true;
            }
        }
        
        public eOnlineStatus GetOnlineStatus() {
            return m_OnlineStatus;
        }
        
        public bool IsShowingNativeMessage() {
            return m_ShowingNativeMessage;
        }
        
        public eNativeMessageType GetLastShownNativeMessage() {
            return m_LastNativeMessageType;
        }
        
        /// <summary>
        /// Takes the trailing dotted number at the end of SystemInfo.operatingSystem and returns
        /// its first part; for example, "OS 12.4.1" gives 12. Returns -1 when the string does not
        /// end in a number.
        /// </summary>
        public int GetIOSMajorVersionNumber() {
            Match majorVersionPart = Regex.Match(SystemInfo.operatingSystem, @"(\d+)(\.\d+)*$");
            int version;
            if (majorVersionPart.Success && int.TryParse(majorVersionPart.Groups[1].Value, out version)) {
                return version;
            }
            return -1;
        }

        
        private void UpdateBundleVersion()
        {
        }
        
        /// <summary>
        /// Holds either the string built by ReadVersionXML or, if onGetBundleVersion has been
        /// called since, the value it received.
        /// </summary>
        public string GetBundleVersion() 
        {
            return m_BundleVersion;
        }
        
        public int GetP4Version() {
            return m_P4Version;
        }

        /// <summary>
        /// Calls _EnableUserNotification, then checks permissions about four seconds later in a
        /// coroutine. This component's GameObject must stay active for that check to run.
        /// </summary>
        public void RegisterUserNotificationService(bool bRespondToNoPermissions)
        {
            _EnableUserNotification(true);

            StartCoroutine(CheckNotificationPermissions_Delay(bRespondToNoPermissions));
        }

        /// <summary>
        /// Counts scaled frame time, so the wait stretches with Time.timeScale and does not end
        /// while the time scale is 0.
        /// </summary>
        IEnumerator CheckNotificationPermissions_Delay(bool bRespondToNoPermissions)
        {
            float timer = 0.0f;
            while (timer < 4.0f)
            {
                timer += Time.deltaTime;
                yield return null;
            }

            _CheckUserNotificationPermissions(bRespondToNoPermissions);

            yield return null;
        }

        public bool IsOtherAudioPlaying() {
            return false;
        }
        
        public void SaveTextureToCameraRoll(Texture2D texture) {
            
        }
        
        /// <summary>
        /// When I2 translation is enabled, the translated strings replace the English defaults. The
        /// guard skips the alert only when a message is already showing and the last one shown was
        /// also a suggest-update alert. A request made while a different alert type is showing
        /// still goes ahead.
        /// </summary>
        public void ShowVersionUpdate() {
            
            string title = "New Version";
            string message = "A new version is available. Update now?";
            string cancelButton = "Not Now";
            string otherButton = "OK";
            
            if (m_UseI2Transalation == true)
            {
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_NEW_VERSION_01", out title);
                I2.Loc.LocalizationManager.TryGetTermTranslation( "System/SYS_NEW_VERSION_03", out message );
                I2.Loc.LocalizationManager.TryGetTermTranslation( "System/SYS_NOTNOW_01", out cancelButton);
                I2.Loc.LocalizationManager.TryGetTermTranslation( "System/SYS_OK_01", out otherButton );
            }
            
            if ((IsShowingNativeMessage() == false) || (GetLastShownNativeMessage() != eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION)) {
                ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION, title, message, cancelButton, otherButton);
            }
        }
        
        /// <summary>
        /// Uses the same guard as ShowVersionUpdate but shows one button. onNativeAlertCallback
        /// opens the store for any parsed button press on this alert type.
        /// </summary>
        public void ShowVersionForceUpdate() {
            
            string title = "New Version";
            string message = "A new version is available. Update now?";
            string otherButton = "OK";
            
            if (m_UseI2Transalation == true)
            {
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_NEW_VERSION_01", out title);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_NEW_VERSION_02", out message);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out otherButton);
            }
            
            if ((IsShowingNativeMessage() == false) || (GetLastShownNativeMessage() != eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION)) {
                ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION, title, message, otherButton);
            }
        }
        
        /// <summary>
        /// The type is recorded before the native call so onNativeAlertCallback sees it. The
        /// showing flag stays true until onNativeAlertCallback clears it.
        /// </summary>
        public void ShowNativeAlert(eNativeMessageType messageType, string title, string message, string cancelButton) {
            m_LastNativeMessageType = messageType;
            _ShowNativeAlert(title, message, cancelButton);
            m_ShowingNativeMessage = true;
        }
        
        public void ShowNativeAlert(eNativeMessageType messageType, string title, string message, string cancelButton, string otherButton) {
            m_LastNativeMessageType = messageType;
            _ShowNativeAlertTwoButtons(title, message, cancelButton, otherButton);
            m_ShowingNativeMessage = true;
        }
		
		public void SpotlightRegisterSearchTerms() {
			
		}
		
		// ------------------------------------------------
		// Push Notification helpers
		// ------------------------------------------------
		public void ClearNotificationBadges() {
			
		}
		
		// ------------------------------------------------
		// ReplayKit
		// ------------------------------------------------
		public bool IsReplayKitAvailable() {
			return false;
		}
		
		public bool IsReplayKitRecording() {
			return false;
		}
		
		/// <summary>
		/// Acts only when IsReplayKitAvailable returns true; it then stops an active recording or
		/// starts a new one.
		/// </summary>
		public void ToggleReplayKit(bool useMicrophone) {
			if (IsReplayKitAvailable() == true) {
				if (IsReplayKitRecording() == true) {
					ReplayKitStopRecording();
				}else {
					ReplayKitStartRecording(useMicrophone);
				}
			}
		}
		
		public void ReplayKitStartRecording(bool useMicrophone) {
			
		}
		
		public void ReplayKitStopRecording() {
			
		}
        
        // ------------------------------------------------
        // Social
        // ------------------------------------------------
        public bool IsFacebookAppInstalled(bool forceRefresh = false) {
            if ((m_HasCheckedForFacebookAppInstalled == true) && (forceRefresh == false)) {
                return m_FacebookAppInstalled;
            }
            
            m_FacebookAppInstalled = _IsFacebookAppInstalled();
            m_HasCheckedForFacebookAppInstalled = true;
            
            return m_FacebookAppInstalled;
        }

        public bool IsAppInstalled(string ID) {
            return _IsAppInstalled(ID);
        }
		
        
        // ------------------------------------------------
        // Error Notifications!
        // These are usually called from native code, but may be called for other usages
        // ------------------------------------------------
        
        public void onGetBundleVersion(string data) {
            // Replaces the version string built from XML with whatever native code sends,
            // including an empty string.
            m_BundleVersion = data;
        }
        
        /// <summary>
        /// Casts the number string from native code directly to eOnlineStatus, so values outside 0
        /// to 2 are stored as given. wasOffline comes from the status before the cast overwrites
        /// it. Example: a previous status of NONE and data "2" give
        /// OnReachabilityChanged(ONLINE_STATUS_3G, true). Empty or non-numeric data leaves the
        /// status unchanged and raises nothing.
        /// </summary>
        public void onReachabilityChanged(string data) {

            if (data.Length > 0) {
                int parsedValue = 0;
                if (int.TryParse(data, out parsedValue) == true) {
                    bool wasOffline = false;
                    if (m_OnlineStatus == eOnlineStatus.ONLINE_STATUS_NONE) {
                        wasOffline = true;
                    }

					m_OnlineStatus = (eOnlineStatus)parsedValue;
					OnReachabilityChanged(m_OnlineStatus, wasOffline);
                }
            }
        }
        
		/// <summary>
		/// Expects four comma-separated numbers in left, right, bottom, top order and forwards them
		/// to cUIManager.SetSafeAreas reordered as top, bottom, left, right. Any other count is
		/// ignored. Convert.ToSingle parses using the current culture and throws on non-numeric
		/// parts.
		/// </summary>
		public void onSafeAreaChanged(string data) {
			string[] safeArea = data.Split(new string[] { "," }, StringSplitOptions.None);
			if (safeArea.Length == 4)
			{
				float left = Convert.ToSingle(safeArea[0]);
				float right = Convert.ToSingle(safeArea[1]);
				float bottom = Convert.ToSingle(safeArea[2]);
				float top = Convert.ToSingle(safeArea[3]);
				cUIManager.SetSafeAreas(top, bottom, left, right);
			}
		}

        public void onNotificationsAuthorised(string data)
        {
            
        }

        /// <summary>
        /// After translation, each "[GameName]" placeholder is replaced with m_GameName, so
        /// translated texts can use the placeholder too. The alert is typed GO_TO_SETTINGS, so
        /// button 1 in the callback opens the system settings.
        /// </summary>
        public void onDontHaveUserNotificationPermissions(string data)
        {
            
            string title = "Notifications";
            string message = "To ensure you receive notifications, open Settings - Sound & notification - App notifications and set Block all for [GameName] to the OFF position.";
            string cancelButton = "Not Now";
            string otherButton = "Settings";
            
            if (m_UseI2Transalation == true)
            {
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_NOTIF_01", out title);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_NOTIF_02_GP", out message);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_NOTNOW_01", out cancelButton);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_SETTINGS_01", out otherButton);
            }
            
            message = message.Replace("[GameName]", m_GameName);
            
            ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS, title, message, cancelButton, otherButton);
        }
        
        public void onImageSaveSuccess(string data) {
            Debug.Log("Image Save Succeeded");
        }
        
        /// <summary>
        /// Shows the two-button settings alert when m_CanAccessOSSettings is true and a single OK
        /// alert otherwise. The message placeholder is filled the same way as in
        /// onDontHaveUserNotificationPermissions.
        /// </summary>
        public void onImageSaveFailed(string data) {
            Debug.Log("Image Save Failed");

            string title = "Error";
            string message = "The wallpaper could not be saved to your camera roll. Please check your settings to ensure [GameName] has permission to save to your photos and you have enough free space.";
            string cancelButton = "Cancel";
            string otherButton = "Settings";
            string neutralButton = "OK";
            
            if (m_UseI2Transalation == true)
            {
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_ERR_01", out title);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_WALL_SAVE_ERR_01", out message);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_CANCEL_01", out cancelButton);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_SETTINGS_01", out otherButton);
                I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out neutralButton);
            }
            
            message = message.Replace("[GameName]", m_GameName);
            
            if (m_CanAccessOSSettings == true) {
                ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS, title, message, cancelButton, otherButton);
            }else {
                ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_STANDARD, title, message, neutralButton);
            }
        }
        
        /// <summary>
        /// Interprets a button index according to the alert type recorded last. For settings and
        /// suggest-update alerts, only button 1 acts, while a force-update alert opens the store
        /// for any button. The showing flag is cleared at the end even when data does not parse, so
        /// the guards in the update methods let a new alert through.
        /// </summary>
        public void onNativeAlertCallback(string data) {
            // Called from RalsaTroNatively.
            int buttonPressed = -1;
            
            if (int.TryParse(data, out buttonPressed) == true) {
                Debug.Log("Button pressed = " + buttonPressed);
                
                switch (m_LastNativeMessageType) {
                    case eNativeMessageType.NATIVE_MESSAGE_STANDARD: {
                        break;
                    }
                    case eNativeMessageType.NATIVE_MESSAGE_GO_TO_SETTINGS: {
                        if (buttonPressed == 1) { // other button (might be button 1)
                            _OpenSettings();
                        }
                        break;
                    }
                    case eNativeMessageType.NATIVE_MESSAGE_FORCE_UPDATE_VERSION: {
                        Application.OpenURL(APP_IN_STORE_URL);
                        
                        break;
                    }
                    case eNativeMessageType.NATIVE_MESSAGE_SUGGEST_UPDATE_VERSION: {
                        if (buttonPressed == 1) {
                            Application.OpenURL(APP_IN_STORE_URL);
                        }
                        
                        break;
                    }
                    case eNativeMessageType.NATIVE_MESSAGE_NO_CONNECTION_FOR_PURCHASE: {
                        break;
                    }
                }
            }else {
                Debug.Log("Can't determine the button press");
            }
            
            m_ShowingNativeMessage = false;
        }

        // ------------------------------------------------
        // ReplayKit
        //
        // These are called from the native layer
        // ------------------------------------------------
        
        public void onReplayKitBecameAvailable() {
            Debug.Log("ReplayKit is available on this platform");
        }
        
        public void onReplayKitBecameUnvailable() {
            Debug.Log("ReplayKit is not available right now");
        }
        
        /// <summary>
        /// Both error callbacks share ShowReplayKitError.
        /// </summary>
        public void onReplayKitStoppedWithError() {
            Debug.Log("ReplayKit has crashed...");
            ShowReplayKitError();
        }
        
        public void onReplayKitStarted(string data) {
            Debug.Log("ReplayKit started recording");
        }
        
        public void onReplayKitStartError(string data) {
            Debug.Log("ReplayKit could not start recording");
        }
        
        public void onReplayKitStopped(string data) {
            Debug.Log("ReplayKit stopped recording");
        }
        
        public void onReplayKitStopError(string data) {
            Debug.Log("ReplayKit could not stop recording");
            ShowReplayKitError();
        }
		
		// ------------------------------------------------
        // ReplayKit END
        // ------------------------------------------------
		
		
        public void ShowReplayKitError() {
            string title = "ReplayKit";
            string message = "An error occured with ReplayKit.";
            string neutralButton = "OK";
            
            I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_RK_ERR_02", out message);
            I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out neutralButton);
            
            ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_STANDARD, title, message, neutralButton);
        }

        public void ShowReplayKitUnavailable() {
            string title = "ReplayKit";
            string message = "ReplayKit is currently unavailable.";
            string neutralButton = "OK";
            
            I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_RK_ERR_01", out message);
            I2.Loc.LocalizationManager.TryGetTermTranslation("System/SYS_OK_01", out neutralButton);
            
            ShowNativeAlert(eNativeMessageType.NATIVE_MESSAGE_STANDARD, title, message, neutralButton);
        }
        
        private Texture2D m_ScreenshotTexture;
        /// <summary>
        /// Reuses one texture across calls and destroys it when the screen size changes. Callers
        /// get the same object each time, and a texture kept from before a resize has been
        /// destroyed. ReadPixels copies from the active render target, so what is captured depends
        /// on when in the frame this is called.
        /// </summary>
        public Texture2D TakeScreenshot() {
            int width = Screen.width;
            int height = Screen.height;
            
            // recreate texture when resolutions are changed mid game (ie zoomed in to the map, zoomed out of the map)
            if (m_ScreenshotTexture == null || m_ScreenshotTexture.width != width || m_ScreenshotTexture.height != height) {
                // recreate texture
                if (m_ScreenshotTexture != null) {
                    Destroy(m_ScreenshotTexture);
                }
                
                m_ScreenshotTexture = new Texture2D( width, height, TextureFormat.RGB24, false );
            }
            
            m_ScreenshotTexture.ReadPixels( new Rect( 0, 0, width, height), 0, 0 );
            m_ScreenshotTexture.Apply();
            
            return m_ScreenshotTexture;
        }
        
        /// <summary>
        /// Encodes the texture to PNG bytes before passing it to native code. EncodeToPNG needs a
        /// readable texture, and the result of TakeScreenshot is one.
        /// </summary>
        public void ShowShareSheet(string title, string subject, Texture2D texture, string url) {
            byte[] encodedImage = texture.EncodeToPNG();
            
            _ShowShareSheet(title, subject, encodedImage, url);
        }
	}
}
