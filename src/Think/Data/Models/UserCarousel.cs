namespace Think.Data.Models
{
    /// <summary>
    /// A user shown in the random-users carousel (UserProxy.GetRandomUsers).
    /// </summary>
    public class UserCarousel
    {
        public UserCarousel()
        {
        }
    }
}
