using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The home tab: its list holds the topic content picked for the user, then the home feed's cards,
/// as CardBuilderNew builds them.
/// </summary>
public class ScrollerViewProfile : BaseView
{
    public ContentScroll thisScroller;
    public GameObject CardPrefab;

    public override void UpdateView(Guid? id = null)
    {
        thisScroller.ClearAndDestroy();
        thisScroller.AddElements(Singleton<CardBuilderNew>.Instance.GetHomeListWithOnboarding().Concat(Singleton<CardBuilderNew>.Instance.GetHomeList()), CardPrefab, SetCard);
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
