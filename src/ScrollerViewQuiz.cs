using System;
using UnityEngine;

/// <summary>
/// The quiz tab: its list holds the quiz cards that CardBuilderNew builds.
/// </summary>
public class ScrollerViewQuiz : BaseView
{
    public ContentScroll thisScroller;
    public GameObject CardPrefab;

    public override void UpdateView(Guid? id = null)
    {
        thisScroller.ClearAndDestroy();
        thisScroller.AddElements(Singleton<CardBuilderNew>.Instance.GetQuizList(), CardPrefab, SetCard);
        base.UpdateView(id);
    }

    public override void OnLoggedOut()
    {
        thisScroller.ClearAndDestroy();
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
