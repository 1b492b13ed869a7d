// Stand-in of Prime31's FacebookMeResult: the signed-in Facebook user's profile, as the plug-in's
// getMe answers it. The FacebookCombo stand-in has no session, so it never hands one out.
namespace Prime31
{
    /// <summary>
    /// The Facebook user's profile fields that the game reads.
    /// </summary>
    public class FacebookMeResult
    {
        public string first_name;
        public string last_name;
    }
}
