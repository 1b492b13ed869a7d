using System;

/// <summary>
/// What a data handler exposes to the manager that owns it.
/// </summary>
public interface IDataHandler
{
    void RefreshData();
    void TryLoadAndUseLocalData();
    void Reset();
    void DeleteLocalData();
    void CheckForContinuousRefresh();
    void CheckForAppLaunchRefresh(TimeSpan closedTime);

    bool IsDataReady { get; }
    bool KeepLocalDataOnLogout { get; }
}
