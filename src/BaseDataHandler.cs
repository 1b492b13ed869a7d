using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;
using Think.Data.Proxies;

/// <summary>
/// Holds the current Data plus a pending _newData from the server; Data is handed out and its
/// events raised on the main thread.
/// </summary>
public abstract class BaseDataHandler<T> : IDataHandler
{
	/// <summary>
	/// Implemantation should call OnMainThread when done downloading all the data
	/// </summary>
	public abstract void RefreshData();
	public abstract void TryLoadAndUseLocalData();

	public string DebugName = string.Empty;

	internal T _newData;
	internal object _internalDataLock = new object(); // lock when this.Data or _newData is set/get

	internal RefreshRule DataRefreshRule = DataRefreshTimes.BASE;
	private DateTime? _lastTimeRefreshed;

	// Tasks issued by the handler
	private List<Task> _runningTasks = new List<Task>();
	private object _runningTasksLock = new object();

	internal string _localStorageKey;

	// Call when the main thread needs to run an action
	internal void OnMainThread(Action action)
	{
		// Off the main thread the action is queued as the completion callback of an empty task so
		// it runs on the main thread later, not immediately.
		if (!ThreadManager.IsMainThread)
		{
			Singleton<ThreadManager>.Instance.AsyncTask(() =>
				{
					// 1. Not main thread, this is the base action, do nothing
				},
				null,
				() =>
				{
					// 2. Run the action on the calling-thread, in this case the main-thread
					action();
				});
		}
		else
		{
			action();
		}
	}

	/// <summary>
	/// Get the data currently in the data handler and forget about any previous downloads from the server
	/// </summary>
	public void UseNewData()
	{
		OnMainThread(() =>
			{
				DebugManager.Log("UseNewData");
				lock (this._internalDataLock)
				{
					// A null or default _newData never overwrites Data, but the pending slot is
					// always cleared and DataUpdated is still raised.
					if (this._newData != null && !this._newData.Equals(default(T)))
					{
						this.Data = this._newData;
					}
					this._newData = default(T);
					IsNewDataAvailable = false;
				}

				DebugManager.Log("Done UseNewData");
				SetDataUpdated();
			});
	}

	internal void LoadAndUseLocalData(string localStorageKey)
	{
		OnMainThread(() =>
			{
				var oldData = this.Data;
				// Data is overwritten first and restored below when nothing is stored, so a failed
				// load leaves the previous Data in place.
				this.Data = StorageManager.Load<T>(localStorageKey);
				if (this.Data != null)
				{
					SetDataReady();
				}
				else
				{
					this.Data = oldData;
				}
			});
	}

	/// <summary>
	/// Call when the handler recieved new data from the server to be cached in the handler before calling UseeNewData
	/// </summary>
	internal void SetNewDataAvailable()
	{
		OnMainThread(() =>
			{
				// The first arrival of data always becomes Data and raises DataReady instead of
				// DataUpdated.
				if (this.IsDataReady == false)
				{
					lock (this._internalDataLock)
					{
						this.Data = this._newData;
						this._newData = default(T);
					}
					SetDataReady();
				}
				else if (this.AutoUseNewData)
				{
					lock (this._internalDataLock)
					{
						this.Data = this._newData;
						this._newData = default(T);
					}
					SetDataUpdated();
				}
				else
				{
					// Without AutoUseNewData the data stays pending in _newData until UseNewData
					// is called.
					this.IsNewDataAvailable = true;
					if (this.NewDataAvailable != null)
					{
						this.NewDataAvailable();
					}
				}
			});
	}

	internal void SetDataReady()
	{
		OnMainThread(() =>
			{
				// DataReady fires at most once until Reset clears IsDataReady.
				if (!IsDataReady)
				{
					IsDataReady = true;
					if (this.DataReady != null)
					{
						this.DataReady();
					}
				}
			});
	}

	internal void SetDataUpdated()
	{
		OnMainThread(() =>
		{
			DebugManager.Log("DataUpdated");
			if (this.DataUpdated != null)
			{
				this.DataUpdated();
			}

			// Finished tasks are pruned only here, so the list grows until data is next updated.
			ClearFinishedTasks();
		});
	}

	// The current data handled by the handler 
	public T Data { get; internal set; }
	public bool IsDataReady { get; internal set; }
	public bool IsNewDataAvailable { get; internal set; }

	/// <summary>
	/// Removes ?all? data for this data handler and resets its values to their defaults
	/// </summary>
	public virtual void Reset()
	{
		this.Data = default(T);
		lock (this._internalDataLock)
		{
			this._newData = default(T);
		}

		IsNewDataAvailable = false;
		IsDataReady = false;

		CancelAllTasks();
	}

	// Delegates
	public event Action DataUpdated;
	public event Action NewDataAvailable;
	public event Action DataReady;

	/// <summary>
	/// Set to true to sucsessfully call UseNewData when new data is available
	/// </summary>
	public bool AutoUseNewData { get; set; }

	/// <summary>
	/// Determines how to behave when the user logs out
	/// </summary>
	public bool KeepLocalDataOnLogout { get; set; }

	/// <summary>
	/// Determines how to behave when a new app version is installed
	/// </summary>
	public bool KeepLocalDataOnNewAppVersion { get; set; }

	// Continous refreshing
	public void CheckForContinuousRefresh()
	{
		var didRefresh = false;
		var timeUntilNextRefresh = System.TimeSpan.MaxValue;

		if (DataRefreshRule != null)
		{
			var lastRefresh = GetLastTimeRefreshed();
			// Remaining time is the rule's interval minus time since the last refresh; with a 10
			// minute interval refreshed 4 minutes ago it is 6 minutes, and negative once overdue.
			timeUntilNextRefresh = DataRefreshRule.Continuous - (DateTime.UtcNow - lastRefresh);
			if (DataRefreshRule.ShouldRefreshContinuous(lastRefresh))
			{
				// Do refresh data
				RefreshData();

				didRefresh = true;
				timeUntilNextRefresh = DataRefreshRule.Continuous;
			}

			if (DataRefreshRule.UseRefreshContinuous) Singleton<DebugManager>.Instance.AddHandlerRefreshDataContinous(string.IsNullOrEmpty(DebugName) ? typeof(T).Name : DebugName, didRefresh, timeUntilNextRefresh);
		}
	}

	// Initial app open refresh
	public void CheckForAppLaunchRefresh(TimeSpan closedTime)
	{
		var didRefresh = false;
		var timeUntilNextRefresh = System.TimeSpan.MaxValue;

		if (DataRefreshRule != null)
		{
			var lastRefresh = GetLastTimeRefreshed();
			timeUntilNextRefresh = DataRefreshRule.Continuous - (DateTime.UtcNow - lastRefresh);
			if (DataRefreshRule.ShouldRefreshOnAppOpen(closedTime, lastRefresh))
			{
				// Do refresh data
				RefreshData();

				didRefresh = true;
				timeUntilNextRefresh = DataRefreshRule.Continuous;
			}

			if (DataRefreshRule.UseRefresOnClosed) Singleton<DebugManager>.Instance.AddHandlerRefreshDataAfterStartup(string.IsNullOrEmpty(DebugName) ? typeof(T).Name : DebugName, didRefresh, timeUntilNextRefresh);
		}
	}

	internal void SetLastTimeRefreshed()
	{
		// The in-memory value and the "_lastRefresh" entry in storage are set together, so after a
		// restart the stored time is read back.
		_lastTimeRefreshed = DateTime.UtcNow;
		if (!string.IsNullOrEmpty(_localStorageKey)) StorageManager.Save(_localStorageKey + "_lastRefresh", DateTime.UtcNow);
	}

	internal DateTime GetLastTimeRefreshed()
	{
		if (_lastTimeRefreshed.HasValue) return _lastTimeRefreshed.Value;

		_lastTimeRefreshed = StorageManager.Load<DateTime>(_localStorageKey + "_lastRefresh");
		// With no stored time the handler counts as never refreshed, so the first check treats it
		// as long overdue.
		if (!_lastTimeRefreshed.HasValue) _lastTimeRefreshed = DateTime.MinValue;

		return _lastTimeRefreshed.Value;
	}

	// Task handling
	internal void AddTask(Task task)
	{
		lock (_runningTasksLock)
		{
			_runningTasks.Add(task);
		}
	}
	internal void AddTask<X>(Task<X> task, Action<bool, X> onCompleted)
	{
		// Extra step to catch exceptions and make sure the system knows of the task-completion to maintain internal state
		// this adds an extra step, may be a better way to do same
		task.ContinueWith((Task<X> t) =>
			{
				// A null result counts as a failure, so callbacks receive success only together
				// with a non-null value.
				var valid = ValidateTaskCompletion(t) && t.Result != null;
				var result = valid ? t.Result : default(X);

				try
				{
					onCompleted(valid, result);
				}
				catch (Exception e)
				{
					ErrorManager.AddGhostException(e);
				}
			});

		lock (_runningTasksLock)
		{
			_runningTasks.Add(task);
		}
	}

	internal void ClearFinishedTasks()
	{
		lock (_runningTasksLock)
		{
			_runningTasks.RemoveAll(x => x == null || x.IsCanceled || x.IsCompleted || x.IsFaulted);
		}
	}
	internal void CancelAllTasks()
	{
		lock (_runningTasksLock)
		{
			// A running Task cannot be cancelled from outside: the tasks are only forgotten, and
			// continuations already attached still run.
			_runningTasks.Clear();
		}
	}

	internal bool ValidateTaskCompletion(Task t)
	{
		return (t.IsCompleted && !t.IsFaulted && !t.IsCanceled);
	}

	internal void TaskExceptionHandler(Action action)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			if (e != null) ErrorManager.AddGhostException(e);
		}
	}

	/// <summary>
	/// Deletes all data from local storage
	/// </summary>
	public virtual void DeleteLocalData()
	{
		StorageManager.Delete(_localStorageKey);
		StorageManager.Delete(_localStorageKey + "_lastRefresh");
	}
}
