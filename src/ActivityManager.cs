using System.Collections.Generic;
using Think.Data.Models;

/// <summary>
/// Holds the activity log from the server: what the user's friends did lately, such as the quizzes
/// they played.
/// </summary>
public class ActivityManager : DataManager<ActivityManager>
{
    private DelegatedDataHandlerList<Activity> _activityHandler;

    public List<Activity> ActivityLog
    {
        get { return _activityHandler.Data; }
    }

    protected override void Awake()
    {
        // No comparer: each fetch replaces the log.
        _activityHandler = new DelegatedDataHandlerList<Activity>("activity_log", () => Singleton<WWWFactory>.Instance.Invoke<List<Activity>>("activities/GetActivityLog"), null, DataRefreshTimes.BASE);
        _dataHandlers.Add(_activityHandler);

        base.Awake();
    }
}
