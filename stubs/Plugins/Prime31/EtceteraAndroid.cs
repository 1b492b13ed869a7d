// Stand-in of Prime31's EtceteraAndroid: the device's local notifications and share sheet. A
// scheduled notification is delivered by EtceteraAndroidManager when its time comes in the frame
// loop; a share is logged, as the share sheet would show it.
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Schedules and cancels local notifications, and shares texts and pictures.
    /// </summary>
    public class EtceteraAndroid
    {
        private static int _lastNotificationId;

        /// <summary>
        /// Returns the notification's id, which cancelNotification takes.
        /// </summary>
        public static int scheduleNotification(AndroidNotificationConfiguration config)
        {
            int id = ++_lastNotificationId;
            EtceteraAndroidManager.Schedule(id, config);
            return id;
        }

        public static void cancelNotification(int notificationId)
        {
            EtceteraAndroidManager.Cancel(notificationId);
        }

        public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage)
        {
            Debug.Log("Shared: " + text);
        }
    }
}
