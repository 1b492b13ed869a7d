/*
 * Lets a single feedback question be dropped from the held list, using the same working-copy, save
 * and signal steps as the other list edits.
 */
using System;
using System.Collections.Generic;
using Think.Data.Models;
using Think.Data.Proxies;

public class FeedbackQuestionsDataHandler : VersionControlledDataList<FeedbackQuestion>
{
	public FeedbackQuestionsDataHandler(string localStorageKey, string versionObjectType, IProxy<List<FeedbackQuestion>> proxy, Func<FeedbackQuestion, FeedbackQuestion, bool> equalComparer, RefreshRule refreshRule, Guid? associatedId = null) 
		: base(localStorageKey, versionObjectType, proxy, equalComparer, refreshRule, associatedId)
	{
	}

	public void RemoveFeedbackQuestionsFromData(Guid questionId)
	{
		lock (_internalDataLock)
		{
			if (!IsNewDataAvailable)
			{
				_newData = new List<FeedbackQuestion>(Data);
			}
			else if (_newData == null)
			{
				_newData = new List<FeedbackQuestion>();
			}

			// An unknown Id removes nothing, but the list is still saved and signalled.
			var oldQ = _newData.Find(x => x.Id == questionId);
			if (oldQ != null) _newData.Remove(oldQ);

			SaveDataLocally(_newData);
			SetNewDataAvailable();
		}
	}
}
