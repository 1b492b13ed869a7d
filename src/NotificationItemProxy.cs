/*
 * Reads notification items from routes under "notificationitems/". GetNotificationItems works from
 * a last-fetch time, and GetMoreNotificationItems passes the oldest notification time the caller
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Think.Data.Models;

public class NotificationItemProxy
{
    private static string CONTROLLER = "notificationitems/";

    /// <summary>
    /// A null lastFetched is sent as DateTime.MinValue, the same rule the news-item getters use.
    /// </summary>
    public static Task<IEnumerable<NotificationItem>> GetNotificationItems(DateTime? lastFetched)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<NotificationItem>>(CONTROLLER + "GetNotificationItems",
                "lastFetched",lastFetched.HasValue ? lastFetched.Value : DateTime.MinValue);
    }

    /// <summary>
    /// The time is required here, so there is no MinValue fallback.
    /// </summary>
    public static Task<IEnumerable<NotificationItem>> GetMoreNotificationItems(DateTime oldestNotificationTime)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<NotificationItem>>(CONTROLLER + "GetMoreNotificationItems",
                "oldestNotificationTime",oldestNotificationTime);
    }
}
