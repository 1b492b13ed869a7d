using System.Collections;
using UnityEngine;

/// <summary>
/// A tab whose list holds cards, as CardBuilderNew builds them: a tapped card that expands opens
/// what it shows when expanded.
/// </summary>
public abstract class CardScrollerView : BaseView
{
    public ContentScroll thisScroller;
    public GameObject CardPrefab;

    public override void OnLoggedOut()
    {
        thisScroller.ClearAndDestroy();
    }

    protected void ShowCards(IEnumerable cards)
    {
        thisScroller.ClearAndDestroy();
        thisScroller.AddElements(cards, CardPrefab, SetCard);
    }

    void SetCard(object data, GameObject row, int index)
    {
        var card = row.GetComponent<Card>();
        card.SetUp((CardData)data, index, (i, favorite) => OpenCard(card, favorite), null);
    }

    void OpenCard(Card card, bool favorite)
    {
        if (!favorite && card.CanExpand())
        {
            card.OnBeginExpand();
            card.OnEndExpand();
        }
    }
}
