/*
 * Generic handler that refetches cached data only when a server version check calls for it. The
 * data is stored under one key, and a VersionObject under a second key built from that key plus
 * the associated id or BASE. RefreshData sends the stored version to VersionProxy.CheckVersion.
 * Depending on the reply, it merges incremental updates into Data, fetches a full copy, or only
 * records the new version. Validator and merger delegates, or subclass overrides, decide when data
 * counts as valid and how updates combine.
 */
using System;
using System.Collections.Generic;
using Think.Data.Models;

public class VersionControlledData<T> : BaseDataHandler<T>
{
    public bool UpdateRequired;

    private IProxy<T> _proxy;
    Func<T, bool> _dataValidator;
    Func<T, T, T> _dataMerger;

    internal Guid? AssociatedId;

    string _storageVersionKey = string.Empty;
    string _versionObjectType = string.Empty;

    public VersionControlledData(string localStorageKey, string versionObjectType, IProxy<T> proxy, RefreshRule refreshRule, Guid? associatedId = null)
    {
        _localStorageKey = localStorageKey;
        // Key "players" with no id gives "playersVersion_BASE"; with an id, the Guid string
        // replaces BASE, so each associated id tracks its own version.
        _storageVersionKey = localStorageKey + "Version_" + (associatedId != null ? associatedId.Value.ToString() : "BASE");
        _versionObjectType = versionObjectType;

        _proxy = proxy;
        DataRefreshRule = refreshRule;
        AssociatedId = associatedId;
    }

    public override void DeleteLocalData()
    {
        // The stored version is removed too, so the next refresh starts from the default version
        // rather than one describing deleted data.
        base.DeleteLocalData();
        StorageManager.Delete(_storageVersionKey);
    }

    VersionObject LoadCurrentVersionObject ()
    {
        var cVE = StorageManager.Load<VersionObject>(_storageVersionKey);
        // With no stored version, a default Request version with fixed early timestamps is built,
        // so the first check compares against those.
        if (cVE == null)
        {
            cVE = new VersionObject() { OverrideTimeStamp = new DateTime(2000, 1, 1, 1, 1, 1), ObjectType = _versionObjectType, VersionType = VersionObjectType.Request, UpdateTimeStamp = new DateTime(2000, 1, 1, 1, 1, 1) };
            if (AssociatedId != null)
            {
                cVE.AssociatedId = AssociatedId.Value;
            }
        }

        return cVE;
    }

    void SaveVersionObject (VersionObject obj)
    {
        // A null version, e.g. when the server returned none, is saved as the same default used
        // when nothing is stored.
        if (obj == null)
        {
            obj = new VersionObject() { OverrideTimeStamp = new DateTime(2000, 1, 1, 1, 1, 1), ObjectType = _versionObjectType, VersionType = VersionObjectType.Request, UpdateTimeStamp = new DateTime(2000, 1, 1, 1, 1, 1) };
            if (AssociatedId != null)
            {
                obj.AssociatedId = AssociatedId.Value;
            }
        }
        StorageManager.Save(_storageVersionKey, obj);
    }

    public void SetDataValidator (Func<T, bool> dataValidator)
    {
        _dataValidator = dataValidator;
    }

    public void SetDataMerger (Func<T, T, T> dataMerger)
    {
        _dataMerger = dataMerger;
    }


    public override void RefreshData()
    {
        if (!IsDataReady)
        {
            TryLoadAndUseLocalData();
        }

        var currentVersion = LoadCurrentVersionObject();

        AddTask(VersionProxy.CheckVersion(currentVersion), (success, result) =>
        {
            if (success)
            {
                var availableVersion = result;

                // Merge path: needs an UpdateMerge reply and valid current Data, then fetches only
                // the changes since currentVersion and merges them with Data.
                if (availableVersion != null && currentVersion != null && availableVersion.VersionType == VersionObjectType.UpdateMerge && ValidateData(Data))
                {
                    AddTask(_proxy.GetDataUpdates(currentVersion), (successU, resultU) =>
                    {
                        if (successU)
                        {
                            RecievedNewData(MergeData(resultU, Data));
                            // The version is saved only after the data fetch succeeds, so a failed
                            // fetch keeps the old version and the next refresh asks again.
                            SaveVersionObject(availableVersion);
                            SetLastTimeRefreshed();
                        }
                    });
                }
                else if (availableVersion != null && currentVersion != null && (availableVersion.VersionType == VersionObjectType.UpdateOverride || availableVersion.VersionType == VersionObjectType.UpdateMerge) || !ValidateData(Data))
                {
                    // Reached for UpdateOverride, for UpdateMerge with invalid Data, and for any
                    // reply while Data is invalid, since && groups before the final ||. It fetches
                    // a full copy for AssociatedId.
                    AddTask(_proxy.GetData(AssociatedId), (successT, resultT) =>
                    {
                        if (successT)
                        {
                            RecievedNewData(resultT);
                            SaveVersionObject(availableVersion);
                            SetLastTimeRefreshed();
                        }
                    });
                }
                else
                {
                    // No fetch is needed, or no version came back, while Data is valid: only the
                    // version and the refresh time are recorded.
                    SaveVersionObject(availableVersion);
                    SetLastTimeRefreshed();
                }

                
            }
        });
    }

    void RecievedNewData(T data)
    {
        // The assignment and the save share the lock, so the stored copy always matches _newData.
        lock (_internalDataLock)
        {
            _newData = data;
            SaveDataLocally(_newData);
        }

        SetNewDataAvailable();
    }

    internal void SaveDataLocally(T data)
    {
        StorageManager.Save(_localStorageKey, data);
    }

    public virtual T MergeData(T newData, T oldData)
    {
        // Without a merger, the update replaces the old data entirely.
        if (_dataMerger != null)
            return _dataMerger(newData, oldData);
        else
            return newData;
    }

    public virtual bool ValidateData (T data)
    {
        if (_dataValidator != null)
            return _dataValidator(data);
        else
            return data != null;
    }

    public override void TryLoadAndUseLocalData()
    {
        OnMainThread(() =>
        {
            // The previous value is kept so invalid stored data, e.g. null, or an empty list in
            // the list subclass, does not overwrite what is already held.
            var currentData = Data;
            Data = StorageManager.Load<T>(_localStorageKey);
            if (ValidateData(Data))
            {
                SetDataReady();
            }
            else
            {
                Data = currentData;
            }
        });
    }
}

public class VersionControlledDataList<T> : VersionControlledData<List<T>>
{
    Func<T, T, bool> _equalComparer;

    public VersionControlledDataList(string localStorageKey, string versionObjectType, IProxy<List<T>> proxy, Func<T, T, bool> equalComparer, RefreshRule refreshRule, Guid? associatedId = null) 
        : base(localStorageKey, versionObjectType, proxy, refreshRule, associatedId)
    {
        _equalComparer = equalComparer;

        // DebugName is set to the element type's name, e.g. List<Player> gives "Player".
        DebugName = typeof(T).Name;
    }

    public override bool ValidateData(List<T> data)
    {
        // An empty list counts as invalid, so refreshes keep taking the full-fetch path until the
        // list has items.
        return (data != null && data.Count > 0);
    }

    public override List<T> MergeData(List<T> newData, List<T> oldData)
    {
        if (newData != null && oldData != null)
        {
            // Old entries come first. Each new item replaces the old one that _equalComparer
            // matches and is then appended, e.g. old [A,B] with new [B',C] gives [A,B',C].
            var combinedList = new List<T>(oldData);

            foreach (var t in newData)
            {
                var found = combinedList.Find(x => _equalComparer(x, t));
                if (found != null)
                {
                    combinedList.Remove(found);
                }

                combinedList.Add(t);
            }

            return combinedList;
        }
        else if (oldData != null)
        {
            // When only one side is non-null it is copied, and both null give an empty list, so
            // the result is never null.
            return new List<T>(oldData);
        }
        else if (newData != null)
        {
            return new List<T>(newData);
        }
        else
        {
            return new List<T>();
        }
    }
}
