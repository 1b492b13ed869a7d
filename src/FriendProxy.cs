/*
 * Handles friend requests and live friend notifications. The request methods append an action name
 * to "friends/" and forward it, with name/value argument pairs, to Invoke on the WWWFactory
 * singleton. For notifications, Subscribe registers private handlers with the SignalrManager
 * singleton on the "GameHub" hub. Each handler re-raises one public static event, so listeners
 * attach to those events, and Subscribe must run before any of them can fire.
 */
using Think.Data.Models;
using P31RestKit;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

public class FriendProxy
{
    private static string CONTROLLER = "friends/";

    public static Task<IEnumerable<Friend>> GetFriends()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Friend>>(CONTROLLER+"GetFriends");
    }

    public static Task<bool> FriendRequest(Guid userId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"FriendRequest", "userId", userId);
    }

    public static Task<bool> Follow(Guid userId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"Follow", "userId", userId);
    }

    public static Task<bool> AcceptFriendRequest(Guid userId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"AcceptFriendRequest", "userId", userId);
    }

    public static Task<bool> RejectFriendRequest(Guid userId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"RejectFriendRequest", "userId", userId);
    }

    public static Task<bool> BlockUser(Guid userId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER+"BlockUser", "userId", userId);
    }

    public static Task<IEnumerable<FriendSearch>> FindFriends(string q)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<FriendSearch>>(CONTROLLER+"FindFriends", "q", q);
    }

    /// <summary>
    /// Sends a list of Facebook ids, whereas ConnectFBFriends sends an access token; both return
    /// Friend entries.
    /// </summary>
    public static Task<IEnumerable<Friend>> ConnectFacebookFriends(List<string> facebookIds)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Friend>>(CONTROLLER+"ConnectFacebookFriends", "facebookIds", facebookIds);
    }

    public static Task<IEnumerable<Friend>> ConnectFBFriends(string fbAccessToken)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Friend>>(CONTROLLER+"ConnectFBFriends", "fbAccessToken", fbAccessToken);
    }

    #region Subscription
    public static event Action<Guid> FriendOnline;
    /// <summary>
    /// Raises FriendOnline with the Guid delivered by the server; the null check skips the call
    /// when no listener is attached, which would otherwise throw a NullReferenceException.
    /// </summary>
    static void OnFriendOnline(Guid args)
    {
        if(FriendOnline != null)
            FriendOnline(args);
    }

    public static event Action<Guid> FriendOffline;
    static void OnFriendOffline(Guid args)
    {
        if(FriendOffline != null)
            FriendOffline(args);
    }

    public static event Action<Friend> FriendRequestRecieved;
    static void OnFriendRequestRecieved(Friend args)
    {
        if(FriendRequestRecieved != null)
            FriendRequestRecieved(args);
    }

    /// <summary>
    /// Raised when a friend request is answered, carrying the Friend passed in by the server call.
    /// </summary>
    public static event Action<Friend> FriendRequestAnswered;
    static void OnFriendRequestAnswered(Friend args)
    {
        if(FriendRequestAnswered != null)
            FriendRequestAnswered(args);
    }

    public static event Action<Friend> FacebookFriendConnected;
    static void OnFacebookFriendConnected(Friend args)
    {
        if (FacebookFriendConnected != null)
            FacebookFriendConnected(args);
    }

    /// <summary>
    /// Binds each server call name to the private handler of the same name. The type argument sets
    /// the payload type: Guid for online and offline notices, and Friend for requests, answers and
    /// Facebook connections. The events stay silent until this has run.
    /// </summary>
    public static void Subscribe()
    {
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Guid>("FriendOnline", OnFriendOnline, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Guid>("FriendOffline", OnFriendOffline, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Friend>("FriendRequestRecieved", OnFriendRequestRecieved, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Friend>("FriendRequestAnswered", OnFriendRequestAnswered, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Friend>("FacebookFriendConnected", OnFacebookFriendConnected, "GameHub");
    }
    #endregion
}
