using System;
using UnityEngine;

/// <summary>
/// Reports errors to the log: exceptions caught in callbacks, and plain error messages.
/// </summary>
public class ErrorManager : Singleton<ErrorManager>
{
    /// <summary>
    /// Logs an exception that was caught so it does not reach the user.
    /// </summary>
    public static void AddGhostException(Exception e)
    {
        Debug.LogException(e);
    }

    /// <summary>
    /// Logs a message as an error, or as a warning when it is not critical.
    /// </summary>
    public void SubmitSimpleError(string message, bool isCritical = true)
    {
        if (isCritical)
        {
            Debug.LogError(message);
        }
        else
        {
            Debug.LogWarning(message);
        }
    }
}
