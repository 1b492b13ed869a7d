/*
 * Merges list data element by element, using the comparer to decide which stored element an
 * incoming one replaces.
 */
using System;
using System.Collections.Generic;

public class DelegatedDataHandlerList<T> : DelegatedDataHandler<List<T>>
{
	// Called when adding new data to compare what to keep and what to remove
	Func<T, T, bool> _equalComparer;

	// Creation
	public DelegatedDataHandlerList(string localStorageKey, DelegatedDataHandler<List<T>>.ProxyDelegate delegateMethod, Func<T, T, bool> equalComparer, RefreshRule refreshRule, bool autoUseNewData = true) : base( localStorageKey, delegateMethod, refreshRule, autoUseNewData)
	{
		_equalComparer = equalComparer;
		DebugName = "List_" + typeof(T).Name;
	}

	// Data validation & merging
	public override bool ValidateData(List<T> data)
	{
		// An empty list counts as invalid, so an empty stored list does not mark the handler
		// ready.
		return (data != null && data.Count > 0);
	}
	public override List<T> MergeData(List<T> newData, List<T> oldData)
	{
		if (_equalComparer == null)
		{
			return newData;
		}

		if (newData != null && oldData != null)
		{
			// Each new element drops the first old match and is appended: old [A1, B] and new [A2,
			// C], where A1 matches A2, give [B, A2, C]. If one side is null, a copy of the other
			// is returned.
			var newDataList = new List<T>(oldData);
			foreach (var n in newData)
			{
				var foundN = newDataList.Find(x => _equalComparer(x, n));
				if (foundN != null) newDataList.Remove(foundN);

				newDataList.Add(n);
			}
			return newDataList;
		}
		if (oldData != null)
		{
			return new List<T>(oldData);
		}
		if (newData != null)
		{
			return new List<T>(newData);
		}
		return new List<T>();
	}
}
