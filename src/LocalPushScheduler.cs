/*
 * Schedules and cancels Android local notifications through the Etcetera plugin. The plugin's
 * numeric id is returned as a string, and CancelLocalMessage parses it back.
 */
using System;
using Newtonsoft.Json;
using Prime31;
using UnityEngine;

public class LocalPushScheduler
{
    public LocalPushScheduler()
    {
    }

    public string ScheduleLocalMessage(string title, string message, TimeSpan timeUntillMessageSend, LocalPushNotificationData data = null)
    {
        string localID = string.Empty;
        string extraData = string.Empty;
        if (data != null)
        {
            extraData = JsonConvert.SerializeObject(data);
        }

        // The long cast truncates TotalSeconds, so 90.7 seconds schedules the notification at 90.
        // The payload goes as JSON in extraData, which is empty when data is null.
        localID = EtceteraAndroid.scheduleNotification(new AndroidNotificationConfiguration((long)timeUntillMessageSend.TotalSeconds, title, message, message) { extraData = extraData }).ToString();


        return localID;
    }

    public void CancelAllLocalPushMessages()
    {
    }

    public void CancelLocalMessage(string messageID)
    {
        int ID = -1;

        // An id that doesn't parse as an int is ignored and nothing is cancelled.
        if (int.TryParse(messageID,out ID))
        {
            EtceteraAndroid.cancelNotification(ID);
        }
    }

}
