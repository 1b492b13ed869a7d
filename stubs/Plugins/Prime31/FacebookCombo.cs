// Stand-in of Prime31's FacebookCombo plug-in (the Facebook sign-in service). Facebook cannot be
// reached here, so there is never a session: no token, every login and profile request is refused,
// and app events are only written to the log.
using System;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Facebook sign-in with no session: logins and profile requests answer with an error.
    /// </summary>
    public class FacebookCombo
    {
        public const string NO_SESSION_ERROR = "Facebook sign-in is not available";

        public static string getAccessToken()
        {
            return string.Empty;
        }

        public static bool isSessionValid()
        {
            return false;
        }

        /// <summary>
        /// completionHandler gets the error of the refused login.
        /// </summary>
        public static void loginWithReadPermissions(string[] permissions, Action<string> completionHandler)
        {
            completionHandler(NO_SESSION_ERROR);
        }

        public static void getMe(Action<string, FacebookMeResult> completionHandler)
        {
            completionHandler(NO_SESSION_ERROR, null);
        }

        public static void logEvent(string eventName)
        {
            Debug.Log("Facebook app event (not sent, no session): " + eventName);
        }
    }
}
