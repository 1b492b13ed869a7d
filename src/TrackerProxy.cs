/*
 * Fetches all match trackers from the server's tracker/ controller with no parameters and returns
 * the task without awaiting it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class TrackerProxy
{
    private static string CONTROLLER = "tracker/";

    public static Task<IEnumerable<MatchTracker>> GetMatchTrackers()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<MatchTracker>>(CONTROLLER + "GetMatchTrackers");
    }
}
