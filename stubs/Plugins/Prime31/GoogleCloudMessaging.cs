// Stand-in of Prime31's GoogleCloudMessaging: the device's remote push (GCM) registration. A
// registration is answered on a later frame through GoogleCloudMessagingManager's events, as the
// device service answers asynchronously.
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Registers the device for remote push with a sender id; the registration id is the device's
    /// own, kept until it unregisters.
    /// </summary>
    public class GoogleCloudMessaging
    {
        private const string REGISTRATION_ID_KEY = "gcm_registration_id";

        public static void register(string gcmSenderId)
        {
            GoogleCloudMessagingManager.Answer(() =>
            {
                if (string.IsNullOrEmpty(gcmSenderId))
                {
                    GoogleCloudMessagingManager.OnRegistrationFailed("INVALID_SENDER");
                    return;
                }
                if (!PlayerPrefs.HasKey(REGISTRATION_ID_KEY))
                    PlayerPrefs.SetString(REGISTRATION_ID_KEY, System.Guid.NewGuid().ToString("N"));
                GoogleCloudMessagingManager.OnRegistrationSucceeded(PlayerPrefs.GetString(REGISTRATION_ID_KEY));
            });
        }

        public static void unRegister()
        {
            GoogleCloudMessagingManager.Answer(() =>
            {
                if (!PlayerPrefs.HasKey(REGISTRATION_ID_KEY))
                {
                    GoogleCloudMessagingManager.OnUnregistrationFailed("NOT_REGISTERED");
                    return;
                }
                PlayerPrefs.DeleteKey(REGISTRATION_ID_KEY);
                GoogleCloudMessagingManager.OnUnregistrationSucceeded();
            });
        }
    }
}
