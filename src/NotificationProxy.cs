/*
 * Wraps device push registration, notification tap reporting, friend highscore pokes and
 * notification item updates as calls on the WWWFactory singleton under "notifications/". Every
 * method returns a bool task and passes its arguments as name and value pairs, and the quoted
 * names are what get sent.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Think.Data.Models;

public class NotificationProxy
{
    private static string CONTROLLER = "notifications/";

    /// <summary>
    /// UnregisterDevice sends only the installationId, so this Guid is the one value the two calls
    /// share.
    /// </summary>
    public static Task<bool> RegisterDevice(string pushHandle, Guid installationId, string platform)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "RegisterDevice",
                "pushHandle",pushHandle,
                "installationId",installationId,
                "platform",platform);
    }

    public static Task<bool> UnregisterDevice(Guid installationId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "UnregisterDevice",
                "installationId",installationId);
    }

    /// <summary>
    /// The tapped ids go as a single list value, together with the client id and app version
    /// strings.
    /// </summary>
    public static Task<bool> ReactOnNotifications(List<string> notificationIdsTapped, string gaClientId, string appVersion)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ReactOnNotifications",
                "notificationIdsTapped",notificationIdsTapped,
                "gaClientId",gaClientId,
                "appVersion",appVersion);
    }

    /// <summary>
    /// Five values go in one call; their quoted names, such as "profileImageUrl" and "minigameId",
    /// are fixed strings independent of the parameter names.
    /// </summary>
    public static Task<bool> PokeFriendMinigameHighscore(string profileImageUrl,Guid friendId, Guid minigameId, string title, string subtitle)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "PokeFriendMinigameHighscore",
                "profileImageUrl",profileImageUrl,
                "friendId",friendId,
                "minigameId",minigameId,
                "title", title,
                "subtitle", subtitle);
    }

	/// <summary>
	/// Sends the whole NotificationItem under the name "item".
	/// </summary>
	public static Task<bool> UpdateNotificationItem(NotificationItem item)
	{
		return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "UpdateNotificationItem",
				"item",item);
	}
}
