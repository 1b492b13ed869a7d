/*
 * Holds one named tag list, fetched from the server by name and cached under a key built from that
 * name. RefreshData first restores the cached copy if nothing is ready yet. On a successful fetch
 * it replaces the pending list with the server result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TagsDataHandler : BaseDataHandler<List<string>>
{
    string _name = string.Empty;
    public TagsDataHandler(string taglistNme)
    {
        _name = taglistNme;
        // The key is built per list name, e.g. "genre" gives "list_tags_genre", so separate tag
        // lists keep separate cache entries.
        _localStorageKey = "list_tags_"+taglistNme;
        AutoUseNewData = true;
        DataRefreshRule = DataRefreshTimes.TAGS;
        DebugName = "Tags_" + taglistNme;
    }

    public override void RefreshData()
    {
        if (!IsDataReady)
        {
            TryLoadAndUseLocalData();
        }

        DateTime dataFromTime = DateTime.MinValue;

        AddTask(TagProxy.GetTags(_name), (success, result) =>
        {
            if (success)
            {
                OnMainThread(() =>
                {
                    lock (_internalDataLock)
                    {
                        _newData = result.ToList();
                        StorageManager.Save(_localStorageKey, _newData);
                        SetNewDataAvailable();
                        SetLastTimeRefreshed();
                    }
                });
            }
        });
    }

    public override void TryLoadAndUseLocalData()
    {
        // A null load result becomes an empty list, so Data is never set to null here and the
        // handler still becomes ready.
        var localData = StorageManager.Load<List<string>>(_localStorageKey);

        if (localData == null)
            localData = new List<string>();


        OnMainThread(() =>
        {
            Data = localData;

            SetDataReady();
        });
    }
}
