/*
 * Lists every saved match result in a scroller, with a date header entry before each run of
 * results that finished on the same day.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Think.Data.Models;
using Think.Analytics;

public class MatchesPlayedPage : Page
{
	public SimpleScroller _scroller;
	public GameObject _elementPrefab;
    List<MatchResultHolder> holders = new List<MatchResultHolder>();

	public void Show()
	{
        holders.Clear();
        // Starts at tomorrow so that a result finished today or earlier opens with a header.
        // Headers appear only when the date changes between neighbouring results. Example: Mon,
        // Mon, Sun gives header, result, result, header, result.
        DateTime previousDate = DateTime.Today.AddDays(1);

        for (int i = 0; i < Singleton<MatchManager>.Instance.SavedMatchResults.Count; i++)
        {
            if (Singleton<MatchManager>.Instance.SavedMatchResults[i].FinishedOn.Date != previousDate.Date)
            {
                previousDate = Singleton<MatchManager>.Instance.SavedMatchResults[i].FinishedOn;
                holders.Add(new MatchResultHolder() {dateTime = previousDate});
            }
            holders.Add(new MatchResultHolder() { result = Singleton<MatchManager>.Instance.SavedMatchResults[i] });
        }
        
		_scroller.Initialize(ScrollerUpdaterMethod, holders, _elementPrefab, true);
		ContentLoaded();
	}

    void ScrollerUpdaterMethod(RectTransform rect, object obj, int index)
	{
        var entry = (MatchResultHolder)obj;
        MatchesPlayedPageElement element = rect.GetComponent<MatchesPlayedPageElement>();
		if (element != null) {
            element.Show(entry.result, entry.dateTime);
		}
	}

	public override void HidePage()
	{
		base.HidePage();
	}

    /// <summary>
    /// Each entry fills only one field. Header entries carry dateTime with a null result, and
    /// result entries carry result with a default date.
    /// </summary>
    struct MatchResultHolder
    {
        public MatchResult result;
        public DateTime dateTime;
    }
}
