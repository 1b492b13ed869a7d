using System;
using System.Threading.Tasks;
using Think.Data.Models;
using Think.Data.Proxies;

/// <summary>
/// Universaldatahandlder where a T[Server to local mapping] is delegated to handle specific data.
/// </summary>
public class DelegatedDataHandler<T> : BaseDataHandler<T>
{
	// Called by the handler to get the data-for this DataHandler

	public delegate Task<T> ProxyDelegate();

	/// <summary>
	/// Supplies the server request each refresh; its result is merged with current Data.
	/// </summary>
	ProxyDelegate _delegateMethod;

	// Optional delegates
	Func<T, bool> _dataValidator;
	Func<T, T, T> _dataMerger;

	// Creation
	public DelegatedDataHandler( string localStorageKey, ProxyDelegate delegateMethod, RefreshRule refreshRule, bool autoUseNewData = true)
	{
		_delegateMethod = delegateMethod;
		_localStorageKey = localStorageKey;
		DataRefreshRule = refreshRule;
		AutoUseNewData = autoUseNewData;
	}

	// Getting new data
	public override void RefreshData()
	{
		// Local data is loaded first so the app has something to show while the request runs.
		if (!IsDataReady) TryLoadAndUseLocalData();

		AddTask(_delegateMethod(), (success, result) =>
		{
			if (success)
			{
				// Merges with Data rather than pending data, so unapplied pending changes are
				// replaced.
				RecievedNewData(MergeData(result, Data));
				SetLastTimeRefreshed();
			}
		});
	}

	// Optional install data validator
	public void SetDataValidator(Func<T, bool> dataValidator)
	{
		_dataValidator = dataValidator;
	}

	// Optional install data merger
	// Note newData or oldData can be null
	public void SetDataMerger(Func<T, T, T> dataMerger)
	{
		_dataMerger = dataMerger;
	}

	// Data validation & merging
	public virtual T MergeData(T newData, T oldData)
	{
		if (_dataMerger != null)
		{
			return _dataMerger(newData, oldData);
		}
		return newData;
	}

	public virtual bool ValidateData(T data)
	{
		if (_dataValidator != null)
		{
			return _dataValidator(data);
		}
		// By default any non-null value counts as valid local data.
		return (data != null);
	}

	public override void TryLoadAndUseLocalData()
	{
		OnMainThread(() =>
		{
			var oldData = this.Data;
			this.Data = StorageManager.Load<T>(_localStorageKey);
			if (ValidateData(this.Data))
			{
				SetDataReady();
			}
			else
			{
				this.Data = oldData;
			}
		});
	}

	void RecievedNewData(T data)
	{
		lock (_internalDataLock)
		{
			_newData = data;
			// Saved under the lock so the stored copy matches the pending data.
			SaveDataLocally(_newData);
		}

		SetNewDataAvailable();
	}

	internal void SaveDataLocally(T data)
	{
		StorageManager.Save(_localStorageKey, data);
	}
}
