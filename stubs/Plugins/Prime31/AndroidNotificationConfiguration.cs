// Stand-in of Prime31's AndroidNotificationConfiguration: what a local notification shows, when,
// and the data it hands back when it is delivered.
namespace Prime31
{
    /// <summary>
    /// A local notification to schedule: due secondsFromNow after it is scheduled.
    /// </summary>
    public class AndroidNotificationConfiguration
    {
        public long secondsFromNow;
        public string extraData;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
            this.secondsFromNow = secondsFromNow;
        }
    }
}
