/*
 * Keeps a list of QuestionsHad records in step with the server and with local storage. A full
 * refresh replaces the pending list outright. Each QuestionsHadUpdated event fetches one record
 * and swaps out the entry with the same Id, or falls back to a full refresh when the event carries
 * null. Both paths run their callbacks on the main thread and write _newData under
 * _internalDataLock. They then save it under the same storage key and flag both new data and the
 * refresh time.
 */
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;

public class QuestionsHadDataHandler : BaseDataHandler<List<QuestionsHad>>
{
    public QuestionsHadDataHandler()
    {
        // The full list and each per-record update are both saved under this key, and
        // TryLoadAndUseLocalData restores from it.
        _localStorageKey = "saved_questions_had";
        AutoUseNewData = true;
        DataRefreshRule = DataRefreshTimes.QUESTIONS_HAD;
        DebugName = "QuestionsHad";

        // Starts empty so Data is non-null before any load or refresh.
        Data = new List<QuestionsHad>();

        QuestionsHadProxy.QuestionsHadUpdated += OnQuestionsHadUpdated;
    }

    public void OnSignalRCOnnected()
    {

    }

    public override void RefreshData()
    {
        AddTask(QuestionsHadProxy.GetQuestionsHad(), (success, result) =>
        {
            if (success)
            {
                OnMainThread(() =>
                {
                    lock (_internalDataLock)
                    {
                        // ToList builds a separate list, so the later in-place edits in
                        // OnQuestionsHadUpdated never touch the proxy's result.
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
        LoadAndUseLocalData(_localStorageKey);
    }

    private void OnQuestionsHadUpdated(QuestionsHad qh)
    {
        if (qh != null)
        {
            AddTask(QuestionsHadProxy.GetQuestionsHadUpdate(qh), (success, result) =>
            {
                if (success)
                {
                    OnMainThread(() =>
                    {
                        lock (_internalDataLock)
                        {
                            // With no pending data, the update starts from the current Data.
                            // _newData then points at the same list object, so the edits below
                            // also change Data in place.
                            if (!IsNewDataAvailable)
                            {
                                _newData = Data;
                            }

                            if (_newData == null)
                            {
                                _newData = new List<QuestionsHad>();
                            }

                            // Replace by Id: a record with the same Id is removed and the fresh
                            // one is appended, so the updated record moves to the end of the list.
                            var found = _newData.Find(x => x.Id == result.Id);
                            if (found != null)
                            {
                                _newData.Remove(found);
                            }

                            _newData.Add(result);
                            StorageManager.Save(_localStorageKey, _newData);
                            SetNewDataAvailable();
                            SetLastTimeRefreshed();
                        }
                    });
                }
            });
        }
        else
        {
            // A null payload gives no single record to fetch, so the whole list is reloaded
            // instead.
            RefreshData();
        }
    }
}
