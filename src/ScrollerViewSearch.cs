using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The search tab: its list holds the search feed, or the result of a search made for it.
/// </summary>
public class ScrollerViewSearch : BaseView
{
    public enum SearchType
    {
        QUIZZES
    }

    public ContentScroll thisScroller;
    public GameObject CardPrefab;

    public override void UpdateView(Guid? id = null)
    {
        ShowCards(Singleton<CardBuilderNew>.Instance.GetSearchFeedList());
        base.UpdateView(id);
    }

    public override void OnLoggedOut()
    {
        thisScroller.ClearAndDestroy();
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

    void ShowCards(List<CardData> cards)
    {
        thisScroller.ClearAndDestroy();
        thisScroller.AddElements(cards, CardPrefab, SetCard);
    }

    void SetCard(object data, GameObject row, int index)
    {
        var card = row.GetComponent<Card>();
        card.SetUp((CardData)data, index, (i, favorite) => OpenCard(card, favorite), null);
    }

    /// <summary>
    /// A tapped card that expands opens what it shows when expanded.
    /// </summary>
    void OpenCard(Card card, bool favorite)
    {
        if (!favorite && card.CanExpand())
        {
            card.OnBeginExpand();
            card.OnEndExpand();
        }
    }
}
