// Stand-in of Prime31's EtceteraAndroid: the device's local notifications and share sheet. A
// scheduled notification is delivered by EtceteraAndroidManager when its time comes in the frame
// loop; a share is kept in Shares, where a host reads it as the share sheet would show it.
using System.Collections.Generic;

namespace Prime31
{
    /// <summary>
    /// Schedules and cancels local notifications, and shares texts and pictures.
    /// </summary>
    public class EtceteraAndroid
    {
        /// <summary>
        /// The texts shared, in order.
        /// </summary>
        public static readonly List<string> Shares = new List<string>();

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

        public static void shareWithNativeShareIntent(string text, string subject, string chooserText, string fullPathToImage = null)
        {
            Shares.Add(text);
        }
    }
}
