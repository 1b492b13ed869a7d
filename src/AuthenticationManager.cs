using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prime31;

/// <summary>
/// Signs the app in on the game server (as the device's guest user, or through Facebook) and holds
/// the token that the server calls carry.
/// </summary>
public class AuthenticationManager : Singleton<AuthenticationManager>
{
    private const string GUEST_LOGIN_ROUTE = "account/GuestLogin";
    private const string FACEBOOK_LOGIN_ROUTE = "account/FacebookLogin";
    private const string FACEBOOK_USED_ROUTE = "account/IsFacebookUsed";

    public static event Action LoggedIn;
    public static event Action LoggedOut;
    public static event Action FacebookConnectionUpdated;

    /// <summary>
    /// The server's answer to a sign-in, and the Facebook token once Facebook is connected.
    /// </summary>
    public class TokenInfo
    {
        public string Token;
        public List<AuthRoles> Roles;
        public string FacebookToken;
    }

    public TokenInfo AuthToken { get; private set; }

    public bool IsLoggedIn
    {
        get { return AuthToken != null; }
    }

    // The last sign-in, repeated by Reauthenticate.
    private string _signInRoute;
    private object[] _signInPairs;

    public void SignInAsGuest(Action<bool> onDone)
    {
        SignIn(GUEST_LOGIN_ROUTE, new object[] { "installId", Singleton<AppStateManager>.Instance.InstallId }, t => onDone(!t.IsFaulted && t.Result != null));
    }

    public void Reauthenticate()
    {
        SignIn(_signInRoute, _signInPairs, null);
    }

    void SignIn(string route, object[] nameValuePairs, Action<Task<TokenInfo>> onDone)
    {
        _signInRoute = route;
        _signInPairs = nameValuePairs;
        var threads = Singleton<ThreadManager>.Instance;
        Singleton<WWWFactory>.Instance.Invoke<TokenInfo>(route, nameValuePairs).ContinueWith(t => threads.RunOnMainThread(() =>
        {
            if (!t.IsFaulted && t.Result != null)
            {
                AuthToken = t.Result;
                if (LoggedIn != null)
                {
                    LoggedIn();
                }
            }
            if (onDone != null)
            {
                onDone(t);
            }
        }));
    }

    public bool HasRole(AuthRoles role)
    {
        return AuthToken != null && AuthToken.Roles.Contains(role);
    }

    public void InitiateLogout()
    {
        AuthToken = null;
        Singleton<SignalrManager>.Instance.Reconnect(true, false);
        if (LoggedOut != null)
        {
            LoggedOut();
        }
    }

    /// <summary>
    /// Asks the server whether a user already has this Facebook account.
    /// </summary>
    public void VerifyFBToken(string facebookToken, Action<bool> onDone)
    {
        var threads = Singleton<ThreadManager>.Instance;
        Singleton<WWWFactory>.Instance.Invoke<bool>(FACEBOOK_USED_ROUTE, "facebookToken", facebookToken).ContinueWith(t => threads.RunOnMainThread(() => onDone(!t.IsFaulted && t.Result)));
    }

    /// <summary>
    /// Logs in to Facebook and keeps its token (none when refused) for linking to this user.
    /// </summary>
    public void InitiateFBConnect()
    {
        Singleton<FacebookConnectionManager>.Instance.LogIn(error =>
        {
            AuthToken.FacebookToken = string.IsNullOrEmpty(error) ? FacebookCombo.getAccessToken() : null;
            if (FacebookConnectionUpdated != null)
            {
                FacebookConnectionUpdated();
            }
        });
    }

    /// <summary>
    /// Logs in to Facebook, then signs in as the user who has that Facebook account; onDone gets
    /// (signed in, no user has the account yet, error).
    /// </summary>
    public void InitiateFBLogin(Action<bool, bool, string> onDone)
    {
        Singleton<FacebookConnectionManager>.Instance.LogIn(error =>
        {
            if (!string.IsNullOrEmpty(error))
            {
                onDone(false, false, error);
                return;
            }

            var facebookToken = FacebookCombo.getAccessToken();
            // The server answers null when no user has this Facebook account.
            SignIn(FACEBOOK_LOGIN_ROUTE, new object[] { "facebookToken", facebookToken }, t =>
            {
                var signedIn = !t.IsFaulted && t.Result != null;
                if (signedIn)
                {
                    AuthToken.FacebookToken = facebookToken;
                }
                onDone(signedIn, !t.IsFaulted && t.Result == null, t.IsFaulted ? t.Exception.InnerException.Message : null);
            });
        });
    }
}
