using System;
using System.Linq;

/// <summary>
/// The search tab: its list holds the search feed, or the result of a search made for it.
/// </summary>
public class ScrollerViewSearch : CardScrollerView
{
    public enum SearchType
    {
        QUIZZES
    }

    public override void UpdateView(Guid? id = null)
    {
        ShowCards(Singleton<CardBuilderNew>.Instance.GetSearchFeedList());
        base.UpdateView(id);
    }

    /// <summary>
    /// Searches for the query and lists what was found in place of the feed, the closest match to
    /// the query first.
    /// </summary>
    public void ForceSearch(string query, SearchType type)
    {
        switch (type)
        {
            case SearchType.QUIZZES:
                Singleton<CategoryManager>.Instance.SearchCategories(query, (categories, q) => ShowCards(Singleton<CardBuilderNew>.Instance.GetCardsForCategories(categories).OrderBy(x => x.GetLevenshteinDistance(q)).ToList()));
                break;
        }
    }
}
