/*
 * Local (on-device) notifications. Callers schedule a title and body to appear a number of
 * seconds from now, normally as the app goes to the background (free gift and sponsor reminders).
 * Here there is no OS tray: the manager keeps what is scheduled, with its due time, and logs it.
 * When the app comes back to the front the pending reminders are cancelled, so the next pause
 * schedules a fresh set instead of stacking duplicates.
 */
namespace ElneRex
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class cUserNotificationManager : MonoBehaviour
    {
        [Serializable]
        public class cLocalNotification
        {
            /// <summary>
            /// A notification's text, given as localization term keys (callers translate them).
            /// </summary>
            [Serializable]
            public class cLocalNotificationContents
            {
                public string m_NotificationTitle = string.Empty;
                public string m_NotificationBody = string.Empty;
            }

            public cLocalNotificationContents m_Contents = new cLocalNotificationContents();
            public DateTime m_DueTime;
            public bool m_bIncrementBadge;
        }

        /// <summary>
        /// Whether the player allows notifications (the OS permission).
        /// </summary>
        public bool m_bNotificationsAllowed = true;

        [HideInInspector]
        public List<cLocalNotification> m_ScheduledNotifications = new List<cLocalNotification>();

        private void Awake()
        {
            Main.UserNotificationManager = this;
        }

        private void OnApplicationPause(bool paused)
        {
            if (!paused)
            {
                CancelAllNotifications();
            }
        }

        public bool CanScheduleNotifications()
        {
            return m_bNotificationsAllowed;
        }

        /// <summary>
        /// Schedules title and body to appear seconds from now; bIncrementBadge also raises the app
        /// icon's badge count when it appears. A time not in the future is not scheduled.
        /// </summary>
        public void ScheduleNotification(string title, string body, int seconds, bool bIncrementBadge = true)
        {
            if (!CanScheduleNotifications())
            {
                return;
            }

            if (seconds <= 0)
            {
                Debug.Log(string.Format("Notification not scheduled (due time already passed): {0}", title));
                return;
            }

            cLocalNotification notification = new cLocalNotification();
            notification.m_Contents.m_NotificationTitle = title;
            notification.m_Contents.m_NotificationBody = body;
            notification.m_DueTime = DateTime.Now.AddSeconds(seconds);
            notification.m_bIncrementBadge = bIncrementBadge;
            m_ScheduledNotifications.Add(notification);

            Debug.Log(string.Format("Notification scheduled in {0} s: \"{1}\" / \"{2}\"", seconds, title, body));
        }

        public void CancelAllNotifications()
        {
            if (m_ScheduledNotifications.Count == 0)
            {
                return;
            }

            Debug.Log(string.Format("Notifications cancelled: {0}", m_ScheduledNotifications.Count));
            m_ScheduledNotifications.Clear();
        }

        /// <summary>
        /// The text of a localization term; the term itself when it has no translation.
        /// </summary>
        public string GetTranslatedMessage(string term)
        {
            string translation;
            if (I2.Loc.LocalizationManager.TryGetTermTranslation(term, out translation))
            {
                return translation;
            }
            return term;
        }
    }
}
