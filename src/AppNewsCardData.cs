/*
 * Describes a news card that can't expand, swipe out or be favourited. Its overlay shows one
 * AppNewsItem. A tap runs a forced quiz search built from the item's Action string.
 */
using System;
using Think.Data.Models;
using Think.Data.Rest;

public class AppNewsCardData:CardData
{
	/// <summary>
	/// The item shown by the overlay, and the source of the Action string used on tap.
	/// </summary>
	private AppNewsItem _currentAppNewsItem;
	private bool _usesPage;
	
	public AppNewsCardData(AppNewsItem newsItem)
	{
		_currentAppNewsItem = newsItem;
		
		CanExpand = false;
		// CanExpand was set to false on the line before, so _usesPage is false. OnTap is therefore
		// the branch that runs, and OnEndExpand logs nothing.
		_usesPage = CanExpand;
		CanSwipeOut = false;
		CanFavorite = false;
		Color = "#FFFFFFFF";
		AdjustedHeight = 240;
		Height = 240;
		OverlayName = "AppNews";
	}
	
	public override void OnSetUniqueOverlay (UniqueCardOverlay overlay)
	{
		// The overlay must be an AppNewsCardOverlay; with any other type the as-cast gives null
		// and SetUp throws.
		var castedOverlay = overlay as AppNewsCardOverlay;
		castedOverlay.SetUp(_currentAppNewsItem);
	}

	public override void OnEndExpand()
	{
		if(_usesPage)
		{
			DebugManager.Log ("AppNewsCardData: OnEndExpand() " + _currentAppNewsItem.Action);
		}
	}

	public override void OnTap()
	{
		if (!_usesPage)
		{
			DebugManager.Log ("AppNewsCardData: OnTap() " + _currentAppNewsItem.Action);
			// Replace removes every "search:" in the string, not only a leading one. For example,
			// "search:history" becomes the query "history".
			TransitionManager.Instance.GoForceSearch(_currentAppNewsItem.Action.Replace("search:", string.Empty), 
		                                         ScrollerViewSearch.SearchType.QUIZZES);
		}
	}
}
