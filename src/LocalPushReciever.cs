/*
 * Turns Android local-notification callbacks into typed events. The constructor hooks the plugin's
 * notification event, and each JSON payload it receives is deserialized into
 * LocalPushNotificationData and passed to RecievedLocalPush subscribers.
 */
using System;
using Newtonsoft.Json;
using Prime31;

public class LocalPushReciever
{
    public event Action<LocalPushNotificationData> RecievedLocalPush;

    public LocalPushReciever()
    {
        EtceteraAndroidManager.notificationReceivedEvent += OnLocalNotificationRecievedAndroid;
    }

    private void OnLocalNotificationRecievedAndroid(string notificationData)
    {
        LocalPushNotificationData data = JsonConvert.DeserializeObject<LocalPushNotificationData>(notificationData);

        if (RecievedLocalPush != null)
        {
            RecievedLocalPush(data);
        }
    }

    public void ScriptUpdate()
    {
    }
}
