/*
 * Forwards messages to Unity's console and formats data handler refresh reports, one line per
 * check, saying whether the handler refreshed and how long until its next refresh.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's log, and the debug mode that shows extra features (on with the setting GAME_DEBUG=1).
/// </summary>
public class DebugManager : Singleton<DebugManager>
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public bool IsDebug()
    {
        // Read on every call; an unset variable or any value other than exactly "1" leaves debug
        // mode off.
        return Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
    }

    public void AddHandlerRefreshDataContinous(string handlerName, bool didRefresh, TimeSpan timeUntilNextRefresh)
    {
        Log(handlerName + " continuous refresh: " + (didRefresh ? "refreshed" : "not due") + ", next in " + timeUntilNextRefresh);
    }

    public void AddHandlerRefreshDataAfterStartup(string handlerName, bool didRefresh, TimeSpan timeUntilNextRefresh)
    {
        Log(handlerName + " refresh after startup: " + (didRefresh ? "refreshed" : "not due") + ", next in " + timeUntilNextRefresh);
    }
}
