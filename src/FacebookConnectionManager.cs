using System;
using Prime31;

/// <summary>
/// Signs in to Facebook through the FacebookCombo plug-in, fetches the Facebook profile and logs app
/// events to Facebook.
/// </summary>
public class FacebookConnectionManager : Singleton<FacebookConnectionManager>
{
    private static readonly string[] READ_PERMISSIONS = { "public_profile", "email", "user_friends" };

    /// <summary>
    /// done gets null or empty on success, otherwise the error, which the user is also shown.
    /// </summary>
    public void LogIn(Action<string> done)
    {
        FacebookCombo.loginWithReadPermissions(READ_PERMISSIONS, error =>
        {
            if (!string.IsNullOrEmpty(error))
                NotificationManager.Instance.AddMessage(string.Empty, LanguageManager.Instance.GetString("NUDGE_FB_LOGIN_ERROR") + error);
            done(error);
        });
    }

    /// <summary>
    /// done gets (error, profile); the error is null or empty on success.
    /// </summary>
    public void GetMe(Action<string, FacebookMeResult> done)
    {
        FacebookCombo.getMe(done);
    }

    public void LogEvent(string eventName)
    {
        FacebookCombo.logEvent(eventName);
    }
}
