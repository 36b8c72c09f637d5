/*
 * Decides whether a full-screen message may be shown, and shows it, using launch counters kept in
 * PlayerPrefs. Start classifies each launch as a clean install, an update or a repeat launch by
 * comparing the build number from Main.RalsaTro.GetP4Version with the one stored on the previous
 * launch. It counts sessions separately before and after the first detected update.
 * CanShowInterstitial weighs that count and the runs stored under PREFS_KEY_RUNS_PER_SESSION
 * against tweakable thresholds. ShowInterstitial asks the ad framework first and falls back to the
 * message page.
 */
using UnityEngine;

namespace ElneRex {
    public class FFMessageManager : MonoBehaviour {
        /// <summary>
        /// True once a launch has seen a build number different from the stored one; it picks which
        /// session threshold CanShowInterstitial applies.
        /// </summary>
        bool m_bAppHasBeenUpdated;
        /// <summary>
        /// Sessions counted in the current mode: 0 on the install launch or on the launch that
        /// first detects an update, then one more on each later launch.
        /// </summary>
        int m_nSessions;
        int m_ShowCount;
        /// <summary>
        /// PlayerPrefs key names; changing any value loses the counts already stored on devices and
        /// restarts the install and update detection.
        /// </summary>
        string m_ff_message_noupdate_count = "crc_ff_message_no_update_count";
        string m_ff_message_updated_count = "crc_ff_message_updated_count";
        string m_ff_message_last_p4_key = "crc_ff_message_last_p4_key";
    
        /// <summary>
        /// Run count recorded at the last show attempt; -1 lets the first qualifying run through,
        /// and each attempt then requires a higher run count before another message is offered.
        /// </summary>
        int m_LastSessionRunCount = -1;

        [Tooltip("Editor only setting to limit the number of views if it gets annoying. (<0 indicates no limit)")]
        public int m_MaxEditorViews = -1;

        void Awake() {
            // Publishes this instance through Main so other code can reach it.
            Main.FFMessageManager = this;
        }

        // Use this for initialization
        void Start() {
            // The current build's version; it is stored at the end to be compared on the next
            // launch.
            int CurrentP4 = Main.RalsaTro.GetP4Version();
            // Trace: the first launch finds no stored build, so counting starts at 0 in no-update
            // mode; launches 2 and 3 on the same build give 1 and 2; a launch on a new build
            // creates the updated counter at 0, and from then on the second branch runs on every
            // launch, counting 1, 2 and so on, even if the build changes again.
            if(!PlayerPrefs.HasKey(m_ff_message_last_p4_key)) {
                // No version has been stored. This is a clean install of the game.
                PlayerPrefs.SetInt(m_ff_message_noupdate_count, 0);
                m_bAppHasBeenUpdated = false;
                m_nSessions = 0;
            } else if(PlayerPrefs.HasKey(m_ff_message_updated_count)) {
                // We've already been updated
                m_nSessions = PlayerPrefs.GetInt(m_ff_message_updated_count) + 1;
                PlayerPrefs.SetInt(m_ff_message_updated_count, m_nSessions);
                m_bAppHasBeenUpdated = true;
            } else {
                if(CurrentP4 != PlayerPrefs.GetInt(m_ff_message_last_p4_key)) {
                    // We've been updated
                    PlayerPrefs.SetInt(m_ff_message_updated_count, 0);
                    m_bAppHasBeenUpdated = true;
                    m_nSessions = 0;
                } else {
                    // We haven't been updated and never have
                    m_nSessions = PlayerPrefs.GetInt(m_ff_message_noupdate_count) + 1;
                    PlayerPrefs.SetInt(m_ff_message_noupdate_count, m_nSessions);
                    m_bAppHasBeenUpdated = false;
                }
            }
            // Stored last on every path, so the next launch compares against this build and a
            // clean install reaches the version comparison on its second launch.
            PlayerPrefs.SetInt(m_ff_message_last_p4_key, CurrentP4);
        }

        public bool IsBusy() {
            // Busy while the message page is open, which stops a second message from stacking on
            // top of it.
            return Main.UIManager.IsPageActive(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
        }

        /// <summary>
        /// Unforced calls need the run threshold, a run count above the last attempt and the
        /// session threshold for the current mode; a new remote message then allows the show,
        /// otherwise the ad framework decides. Forced calls skip every counter after the two busy
        /// checks.
        /// </summary>
        public bool CanShowInterstitial(bool bForced = false) {
            if (IsBusy()) {
                return false;
            }

            if (Main.AdFrameworkManager.IsActive()) {
                return false;
            }

            if (!bForced) {
                int RunsThisSession = PlayerPrefs.GetInt(cGlobalData.PREFS_KEY_RUNS_PER_SESSION);
                // Example: with m_NumberOfRunsBeforeFFMessage at 3 and a previous attempt at run
                // 3, runs 1 to 3 are refused and run 4 passes.
                if (RunsThisSession < Main.TweakablesManager.m_NumberOfRunsBeforeFFMessage ||
                    RunsThisSession <= m_LastSessionRunCount) {
                    return false;}

                // After an update the post-update threshold applies, with m_nSessions counted from
                // the update launch.
                if (m_bAppHasBeenUpdated) {
                    if (m_nSessions < Main.TweakablesManager.m_NumberOfPostUpdateSessionsBeforeFFMessage) {
                        return false;
                    }
                } else {
                    if (m_nSessions < Main.TweakablesManager.m_NumberOfSessionsBeforeFFMessage) {
                        return false;
                    }
                }

                // A new remote message is enough here without asking the ad framework, although
                // ShowInterstitial still offers it to the ad framework first.
                if (Main.RemoteDataManager.HasGotNewFFMessage()) {
                    return true;
                }
            }

            return Main.AdFrameworkInterface.CanShowFFMessage(bForced);
        }

        public bool ShowInterstitial(bool bForced = false) {
            if (CanShowInterstitial(bForced)) {
                // Recorded before the show attempt, so even a declined show blocks further
                // attempts until the run count rises.
                m_LastSessionRunCount = PlayerPrefs.GetInt(cGlobalData.PREFS_KEY_RUNS_PER_SESSION);
                bool ShownByAdFramework = Main.AdFrameworkInterface.ShowFFMessage(bForced);
                if (ShownByAdFramework) {
                    // Blocks game input while the ad framework's message is on screen.
                    Main.InputManager.SetInputBlockerActive(cInputManager.InputBlocker.AdFramework, true);
                    return true;
                } else if (Main.RemoteDataManager.HasGotNewFFMessage() && !bForced) {
                    Main.UIManager.ShowPage(cPage.ePage.ELNEREX_MESSAGE_SCREEN);
                    return true;
                }
            }
            return false;
        }

        public int GetSessionNumber() {
            return m_nSessions;
        }

        public int GetLastSessionRunCount() {
            return m_LastSessionRunCount;
        }
    }
}
