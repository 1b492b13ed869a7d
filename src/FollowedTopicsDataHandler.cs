/*
 * Holds the topics the user follows, fetched from the server in the current UI language and stored
 * under a fixed key, so the refresh time is kept under followed_topics_lastRefresh. AutoUseNewData
 * is on, so each change goes straight into Data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using Think.Data.Proxies;

public class FollowedTopicsDataHandler : BaseDataHandler<List<Topic>>
{
	public FollowedTopicsDataHandler()
	{
		_localStorageKey = "followed_topics";
		AutoUseNewData = true;

		DataRefreshRule = DataRefreshTimes.FOLLOWED_TOPICS;

		DebugName = "TopicsFollowed";
	}

	public override void RefreshData()
	{
		AddTask(TopicProxy.GetTopicsFollowedByUser(Singleton<LanguageManager>.Instance.CurrentUILanguage.Id), (success, result) =>
		{
			if (success)
			{
				OnMainThread(() =>
				{
					lock (_internalDataLock)
					{
						// A refresh replaces the whole list instead of merging, and null entries
						// from the server are dropped.
						_newData = new List<Topic>();

						foreach (var t in result.ToList())
						{
							if (t != null) _newData.Add(t);
						}

						StorageManager.Save(_localStorageKey, _newData);
						SetNewDataAvailable();
						SetLastTimeRefreshed();
					}
				});
			}
		});
	}

	public void RemoveTopic(Guid topicId)
	{
		OnMainThread(() =>
		{
			lock (_internalDataLock)
			{
				// Edits start from Data, not from a pending copy. With AutoUseNewData on, every
				// earlier edit has already been moved into Data.
				_newData = Data.FindAll(x => x.Id != topicId);
				StorageManager.Save(_localStorageKey, _newData);

				SetNewDataAvailable();
			}
		});
	}

	public void AddTopic(Topic topic)
	{
		OnMainThread(() =>
		{
			lock (_internalDataLock)
			{
				_newData = new List<Topic>(Data);

				// Adding a topic that is already held replaces it and moves it to the end.
				var oldT = _newData.Find(x => x.Id == topic.Id);
				if (oldT != null) _newData.Remove(oldT);

				_newData.Add(topic);
				StorageManager.Save(_localStorageKey, _newData);

				SetNewDataAvailable();
			}
		});
	}

	public override void TryLoadAndUseLocalData()
	{
		LoadAndUseLocalData(_localStorageKey);
	}
}
