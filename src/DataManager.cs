using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the managers that own data handlers: loads their local data, refreshes them from the
/// server, checks their refresh rules while running and after the app was closed, and resets them.
/// </summary>
public class DataManager<T> : Singleton<T>, IDataManager where T : MonoBehaviour
{
    /// <summary>
    /// How long a refresh waits for every handler to hold data before it reports a failure.
    /// </summary>
    private const float REFRESH_TIMEOUT = 30f;
    private const float CONTINUOUS_CHECK_INTERVAL = 10f;

    protected List<IDataHandler> _dataHandlers = new List<IDataHandler>();

    private float _nextContinuousCheck;
    private DateTime? _pausedAt;

    protected override void Awake()
    {
        base.Awake();
        _nextContinuousCheck = Time.time + CONTINUOUS_CHECK_INTERVAL;
    }

    /// <summary>
    /// Refreshes every handler and calls back once all of them hold data, or with false when that
    /// does not happen in time.
    /// </summary>
    public virtual void RefreshData(Action<bool> onDone = null)
    {
        foreach (var handler in _dataHandlers)
        {
            handler.RefreshData();
        }

        StartCoroutine(WaitForData(onDone));
    }

    IEnumerator WaitForData(Action<bool> onDone)
    {
        var giveUpAt = Time.time + REFRESH_TIMEOUT;
        while (!_dataHandlers.All(x => x.IsDataReady) && Time.time < giveUpAt)
        {
            yield return null;
        }

        if (onDone != null)
        {
            onDone(_dataHandlers.All(x => x.IsDataReady));
        }
    }

    /// <summary>
    /// Loads every handler's stored data; true when all of them then hold data.
    /// </summary>
    public virtual bool TryLoadAndUseLocalData()
    {
        foreach (var handler in _dataHandlers)
        {
            handler.TryLoadAndUseLocalData();
        }

        return _dataHandlers.All(x => x.IsDataReady);
    }

    /// <summary>
    /// Clears every handler; the stored data goes too, unless the handler keeps it on logout.
    /// </summary>
    public virtual void Reset()
    {
        foreach (var handler in _dataHandlers)
        {
            handler.Reset();
            if (!handler.KeepLocalDataOnLogout)
            {
                handler.DeleteLocalData();
            }
        }
    }

    protected virtual void Update()
    {
        if (Time.time < _nextContinuousCheck)
        {
            return;
        }

        _nextContinuousCheck = Time.time + CONTINUOUS_CHECK_INTERVAL;
        foreach (var handler in _dataHandlers.Where(x => x.IsDataReady))
        {
            handler.CheckForContinuousRefresh();
        }
    }

    protected virtual void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            _pausedAt = DateTime.UtcNow;
        }
        else if (_pausedAt.HasValue)
        {
            var closedTime = DateTime.UtcNow - _pausedAt.Value;
            _pausedAt = null;
            foreach (var handler in _dataHandlers)
            {
                handler.CheckForAppLaunchRefresh(closedTime);
            }
        }
    }
}
