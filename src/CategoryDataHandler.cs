/*
 * Keeps the category list by editing a working copy in _newData under _internalDataLock, saving it
 * locally and passing it to SetNewDataAvailable, which either moves it into Data or flags it as
 * pending. The working copy starts from Data unless a pending copy already exists, so several
 * edits made before UseNewData build on each other. Server calls go through AddTask, whose
 * continuation gets a success flag. Callers' callbacks are sent to the main thread through
 * OnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using Think.Data.Proxies;

public class CategoryDataHandler : VersionControlledDataList<Category>
{
	public CategoryDataHandler(string localStorageKey, string versionObjectType, IProxy<List<Category>> proxy, Func<Category, Category, bool> equalComparer, RefreshRule refreshRule)
		: base(localStorageKey, versionObjectType, proxy, equalComparer, refreshRule)
	{

	}

	/// <summary>
	/// Search results are only returned, never stored in Data. They are marked IsShell, and the
	/// query is passed back with them so the caller can tell which search answered. A failed task
	/// yields an empty list, not null.
	/// </summary>
	public void SearchCateghories(string querry, List<Guid> questionLanguages, Action<List<Category>, string> callback)
	{
		AddTask(CategoryProxy.SearchCategories(querry, questionLanguages), (success, result) =>
		{
			if (!success)
			{
				callback(new List<Category>(), querry);
			}
			else
			{
				foreach (var category in result)
				{
					category.IsShell = true;
				}

				callback(result, querry);
			}
		});
	}

	public void GetCategoriesForLanguages(List<Guid> languageIds, Action<bool> doneAction)
	{
		AddTask(CategoryProxy.GetCategoriesForLanguages(languageIds), (success, result) =>
		{
			if (success)
			{
				lock (_internalDataLock)
				{
					if (!IsNewDataAvailable)
					{
						_newData = new List<Category>(Data);
					}

					// Fetched categories are merged into the working copy, so categories already
					// held for other languages are kept.
					_newData = MergeData(result.ToList(), _newData);
				}

				OnMainThread(() =>
				{
					SaveDataLocally(_newData);
					// SetNewDataAvailable runs at once here because this is the main thread.
					// UseNewData then moves any copy it left pending into Data, so the caller sees
					// the result even when AutoUseNewData is off.
					SetNewDataAvailable();
					UseNewData();

					if (doneAction != null) doneAction(true);
				});

			}
			else if (doneAction != null)
			{
				OnMainThread(() =>
				{
					doneAction(false);
				});
			}
		});
	}

	public void GetCategory(Guid categoryId, Guid languageId, Action<Category> returnAction)
	{
		AddTask(CategoryProxy.GetCategory(categoryId, languageId), (success, result) =>
		{
			if (success)
			{
				OnMainThread(() =>
				{
					AddCategoryToData(result, () =>
					{
						UseNewData();
						returnAction(result);
					});
				});
			}
			else
			{
				// On failure returnAction is called on the main thread too, with null.
				OnMainThread(() => returnAction(null));
			}
		});
	}

	public void AddCategoryToData(Category cat, Action whenDone)
	{
		lock (_internalDataLock)
		{
			if (!IsNewDataAvailable)
			{
				_newData = new List<Category>(Data);
			}
			else if (_newData == null)
			{
				_newData = new List<Category>();
			}

			// Replaces by Id: an entry with the same Id is removed and the new one is appended at
			// the end.
			var oldCat = _newData.Find(x => x.Id == cat.Id);
			if (oldCat != null) _newData.Remove(oldCat);

			_newData.Add(cat);

			SaveDataLocally(_newData);
			// Monitor locks are reentrant, so on the main thread SetNewDataAvailable can take
			// _internalDataLock again without blocking.
			SetNewDataAvailable();
		}
		OnMainThread(() =>
		{
			if (whenDone != null) whenDone();
		});
	}

	public void GetCategoriesForId(Guid categoryId, Action<Category, bool> returnAction)
	{
		AddTask(CategoryProxy.GetCategoriesForIdOnly(categoryId), (success, result) =>
		{
			Category catUsed = null;
			if (success)
			{
				var res = result.ToList();

				// Choosing a category: none found gives null, and a single result is used as is.
				// Among several, the first whose LanguageId is a question language wins; if none
				// is, the first result is used. For example, results in languages X and Y with
				// question languages [Y] pick the Y one.
				if (res.Count == 0)
				{
					catUsed = null;
				}
				else if (res.Count == 1)
				{
					catUsed = res[0];
				}
				else
				{
					var usedLang = new List<Category>();
					foreach (var c in res)
					{
						if (Singleton<LanguageManager>.Instance.QuestionLanguages.Exists(x => x.Id == c.LanguageId)) usedLang.Add(c);
					}

					if (usedLang.Count == 0)
					{
						catUsed = res[0];
					}
					else if (usedLang.Count >= 1)
					{
						catUsed = usedLang[0];
					}
				}
			}

			if (catUsed != null)
			{
				AddCategoryToData(catUsed, () =>
				{
					UseNewData();
					OnMainThread(() =>
					{
						if (returnAction != null) returnAction(catUsed, true);
					});
				});
			}
			else if (returnAction != null)
			{
				OnMainThread(() =>
				{
					// Reports whether the server answered; when it did but no category was found,
					// the category is null.
					returnAction(catUsed, success);
				});
			}

		});
	}

	public void RemoveCategoriesForLanguages(List<Guid> languageIds, Action whenDone)
	{
		lock (_internalDataLock)
		{
			if (!IsNewDataAvailable)
			{
				_newData = new List<Category>(Data);
			}
			else if (_newData == null)
			{
				_newData = new List<Category>();
			}

			_newData = _newData.FindAll(x => !languageIds.Contains(x.LanguageId));

			SaveDataLocally(_newData);
			SetNewDataAvailable();
		}

		OnMainThread(() =>
		{
			whenDone();
		});
	}

	public void RemoveExpiredCategories(Action whenDone)
	{
		lock (_internalDataLock)
		{
			if (!IsNewDataAvailable)
			{
				_newData = new List<Category>(Data);
			}
			else if (_newData == null)
			{
				_newData = new List<Category>();
			}

			var count = _newData.Count;
			_newData = _newData.FindAll(x => !x.IsExpired());
			// Saving and signalling happen only when something expired; whenDone is called either
			// way.
			if (count != _newData.Count)
			{
				SaveDataLocally(_newData);
				SetNewDataAvailable();
			}
		}

		OnMainThread(() =>
		{
			whenDone();
		});
	}

	public void AdjustCategoriesForLanguages(List<Guid> languageIdsToAdd, List<Guid> languageIdsToRemove, Action<bool> finishedAction)
	{
		AddTask(CategoryProxy.GetCategoriesForLanguages(languageIdsToAdd), (success, result) =>
		{
			if (success)
			{
				lock (_internalDataLock)
				{
					if (!IsNewDataAvailable)
					{
						_newData = new List<Category>(Data);
					}

					_newData = MergeData(result.ToList(), _newData);
					// Removal runs after the merge, so a language named in both lists ends up
					// removed.
					_newData = _newData.FindAll(x => !languageIdsToRemove.Contains(x.LanguageId));
				}

				OnMainThread(() =>
				{
					SaveDataLocally(_newData);
					SetNewDataAvailable();
					UseNewData();

					if (finishedAction != null) finishedAction(true);
				});
			}
			else if (finishedAction != null)
			{
				OnMainThread(() =>
				{
					finishedAction(false);
				});
			}
		});
	}
}
