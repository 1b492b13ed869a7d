/// <summary>
/// Logs the screens the player sees (through DebugManager's log).
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public void LogScreen(string screenName)
    {
        DebugManager.Log("Analytics Screen: " + screenName);
    }
}
