/*
 * When the app goes to the background, schedules local reminders for the free gift. The first
 * fires when the gift becomes ready, if it is not ready yet; a follow-up fires m_SecondRequestTime
 * seconds after that. Each reminder uses a randomly chosen localized message from
 * m_NotificationOptions.
 */
using UnityEngine;

public class cLocalNotificationFreeGift : MonoBehaviour
{
    /// <summary>
    /// Message keys passed to GetTranslatedMessage; with none, nothing is scheduled.
    /// </summary>
    public string[] m_NotificationOptions;
    public int m_SecondRequestTime = 10800; // 3h
    private void OnApplicationPause(bool paused)
    {
        // Runs only on pausing, not on resuming.
        if (paused)
        {
            if (Main.UserNotificationManager != null && Main.FreeGiftManager)
            {
                bool isFreeGiftReady = Main.FreeGiftManager.IsFreeGiftReady();

                if (Main.UserNotificationManager.CanScheduleNotifications() && m_NotificationOptions.Length > 0)
                {
                    int seconds = Main.FreeGiftManager.GetTimeTillNextFreeGift(true);
                    
                    if (isFreeGiftReady)
                    {
                        seconds = 0;
                    }

                    // If we have less than 30 seconds remaining, that's going to be too short time to go to background and open back up in time
                    // So we display the first reminder in 3 minutes.
                    if (seconds < 30 && seconds > 0)
                    {
                        // For example, 20 seconds left becomes 180, so the reminders fire at 180
                        // and 10980 seconds.
                        seconds = 180;
                    }
                    // Stays -1 when the first reminder is skipped, so the follow-up pick has
                    // nothing to avoid.
                    int firstOptionIndex = -1;
                    // A ready gift gets no first reminder, only the follow-up, at 0 + 10800
                    // seconds with the default.
                    if (!isFreeGiftReady && seconds != 0)
                    {
                        // Pick a random message and schedule the notification with the available time
                        firstOptionIndex = Random.Range(0, m_NotificationOptions.Length);
                        Main.UserNotificationManager.ScheduleNotification(I2.Loc.ScriptLocalization.Notification.FreeGift, Main.UserNotificationManager.GetTranslatedMessage(m_NotificationOptions[firstOptionIndex]), seconds);
                    }

                    // Always send a follow-up notification after the second request time
                    seconds += m_SecondRequestTime;
                    if (Main.UserNotificationManager.CanScheduleNotifications())
                    {
                        // Pick a random message and schedule the notification with the available time

                        int secondOptionIndex = Random.Range(0, m_NotificationOptions.Length);
                        // Steps past the first reminder's message and wraps to 0; with a single
                        // option, both reminders still share it.
                        if (secondOptionIndex == firstOptionIndex)
                        {
                            secondOptionIndex++;
                        }
                        if (secondOptionIndex >= m_NotificationOptions.Length)
                        {
                            secondOptionIndex = 0;
                        }
                        Main.UserNotificationManager.ScheduleNotification(I2.Loc.ScriptLocalization.Notification.FreeGift, Main.UserNotificationManager.GetTranslatedMessage(m_NotificationOptions[secondOptionIndex]), seconds);
                    }
                }
            }
        }
    }
}
