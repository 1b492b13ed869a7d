/*
 * Static client for the server's users/ controller, plus relays for user-related SignalR pushes.
 * Each request method builds an action path, passes alternating parameter names and values to the
 * shared WWWFactory and returns its task; GetEconomy instead hands off to EconomyProxy. Pushes
 * arrive only after Subscribe registers six GameHub handlers. Each handler reads the first server
 * argument, turns it into a string or Guid, and raises the matching static event if anyone is
 * listening.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Think.Data.Models;
using UnityEngine;

public class UserProxy
{
    private static string CONTROLLER = "users/";

    public static Task<User> GetUser()
    {
        return Singleton<WWWFactory>.Instance.Invoke<User>(CONTROLLER + "GetUser");
    }

    public static Task<User> GetOtherUser(Guid id)
    {
        return Singleton<WWWFactory>.Instance.Invoke<User>(CONTROLLER + "GetOtherUser", new object[] { "id", id });
    }

    /// <summary>
    /// All three password strings are sent as given, and this method does not check that the new
    /// and confirm values match.
    /// </summary>
    public static Task<bool> ChangePassword(string oldPassword, string newPassword, string confirmPassword)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ChangePassword", new object[] { "oldPassword", oldPassword, "newPassword", newPassword, "confirmPassword", confirmPassword });
    }

    public static Task<User> AddLogin(string email, string password)
    {
        return Singleton<WWWFactory>.Instance.Invoke<User>(CONTROLLER + "AddLogin", new object[] { "email", email, "password", password });
    }

    public static Task<bool> SetEmail(string email)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SetEmail", new object[] { "email", email });
    }

    public static Task<bool> AddFacebookLogin(string providerKey)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "AddFacebookLogin", new object[] { "providerKey", providerKey });
    }

    public static Task<bool> AddFacebookLoginAndUpdateUser(string providerKey, string firstName, string lastName)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "AddFacebookLoginAndUpdateUser", new object[] { "providerKey", providerKey, "firstName", firstName, "lastName", lastName});
    }

    public static Task<bool> RemoveFacebookLogin(string providerKey)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "RemoveFacebookLogin", new object[] { "providerKey", providerKey });
    }

    /// <summary>
    /// Changes one attribute per request. MultiUpdateUser sends a dictionary of name-value pairs in
    /// a single call, and both resolve to a User.
    /// </summary>
    public static Task<User> UpdateUser(string attribute, object value)
    {
        return Singleton<WWWFactory>.Instance.Invoke<User>(CONTROLLER + "UpdateUser", new object[] { "attribute", attribute, "value", value });
    }

    public static Task<User> MultiUpdateUser(Dictionary<string, object> attributes)
    {
        return Singleton<WWWFactory>.Instance.Invoke<User>(CONTROLLER + "MultiUpdateUser", new object[] { "attributes", attributes });
    }

    public static Task<bool> IsEmailAvailable(string email)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "IsEmailAvailable", new object[] { "email", email });
    }

    public static Task<bool> IsTeamNameAvailable(string name)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "IsTeamNameAvailable", new object[] { "name", name });
    }

    public static Task<User> ChangeTeamName(string name)
    {
        return Singleton<WWWFactory>.Instance.Invoke<User>(CONTROLLER + "ChangeTeamName", new object[] { "name", name });
    }

    public static Task<IEnumerable<UserCarousel>> GetRandomUsers()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<UserCarousel>>(CONTROLLER + "GetRandomUsers");
    }

    public static Task<Season> GetSeason()
    {
        return Singleton<WWWFactory>.Instance.Invoke<Season>(CONTROLLER + "GetSeason");
    }

    /// <summary>
    /// Delegates to EconomyProxy rather than calling the users/ controller.
    /// </summary>
    public static Task<Economy> GetEconomy()
    {
        return EconomyProxy.GetEconomy();
    }

    public static Task<Player> GetPlayer(Guid playerId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Player>(CONTROLLER + "GetPlayer", new object[] { "playerId", playerId });
    }

    /// <summary>
    /// Unlike PlayerProxy.GetSquad, this sends no id and returns a List instead of an IEnumerable.
    /// </summary>
    public static Task<List<Player>> GetSquad()
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Player>>(CONTROLLER + "GetSquad");
    }

    #region SIGNALR
    
    public static event Action<Guid> CurrentUserUpdated;

    /// <summary>
    /// An empty first argument means the current user. If a user is logged in, args[0] = "" raises
    /// CurrentUserUpdated with that user's Id; if none is, userId stays Guid.Empty. Any other value
    /// is parsed as a Guid.
    /// </summary>
    private static void OnCurrentUserUpdated(object[] args)
    {
        Guid userId = Guid.Empty;

        if (string.IsNullOrEmpty(args[0].ToString())) // update all
        {
            if (Singleton<UserManager>.Instance.CurrentUser != null)
                userId = Singleton<UserManager>.Instance.CurrentUser.Id;
        }
        else
        {
            // A malformed id falls back to Guid.Empty instead of throwing out of the SignalR
            // callback.
            try
            {
                userId = new Guid(args[0].ToString());
            }
            catch
            {
                userId = Guid.Empty;
            }
        }

        // Guid.Empty suppresses the event, so an unresolved or unparsable id never reaches
        // listeners.
        if (CurrentUserUpdated != null && userId != Guid.Empty)
            CurrentUserUpdated(userId);
    }

    public static event Action<string> UpdateSeason;

    /// <summary>
    /// Season and economy pushes pass args[0] on as text, and listeners parse it themselves.
    /// </summary>
    private static void OnUpdateSeason(object[] args)
    {
        if (UpdateSeason != null)
        {
            UpdateSeason(args[0].ToString());
        }
    }

    public static event Action<string> UpdateEconomy;

    private static void OnUpdateEconomy(object[] args)
    {
        if (UpdateEconomy != null)
        {
            UpdateEconomy(args[0].ToString());
        }
    }

    public static event Action<Guid> PlayerUpdated;

    /// <summary>
    /// args[0] is converted with the Guid constructor, which throws FormatException for text that
    /// isn't a GUID. OnCurrentUserUpdated falls back to Guid.Empty instead.
    /// </summary>
    private static void OnPlayerUpdated(object[] args)
    {
        if (PlayerUpdated != null)
        {
            PlayerUpdated(new Guid(args[0].ToString()));
        }
    }

    public static event Action<string> SquadUpdated;

    private static void OnSquadUpdated(object[] args)
    {
        if (SquadUpdated != null)
        {
            SquadUpdated(args[0].ToString());
        }
    }

    public static event Action<Guid> TeamNameChanged;

    /// <summary>
    /// Converts args[0] the same way as OnPlayerUpdated.
    /// </summary>
    private static void OnTeamNameChanged(object[] args)
    {
        if (TeamNameChanged != null)
        {
            TeamNameChanged(new Guid(args[0].ToString()));
        }
    }

    /// <summary>
    /// Registers all six handlers on GameHub. Until this has run, the static events raise nothing
    /// for server calls.
    /// </summary>
    public static void Subscribe()
    {
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("CurrentUserUpdated", OnCurrentUserUpdated, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("UpdateSeason", OnUpdateSeason, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("UpdateEconomy", OnUpdateEconomy, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("PlayerUpdated", OnPlayerUpdated, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("SquadUpdated", OnSquadUpdated, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("TeamNameChanged", OnTeamNameChanged, "GameHub");
    }

    #endregion
}
