using System;
using System.Linq;

/// <summary>
/// The home tab: its list holds the topic content picked for the user, then the home feed's cards,
/// as CardBuilderNew builds them.
/// </summary>
public class ScrollerViewProfile : CardScrollerView
{
    public override void UpdateView(Guid? id = null)
    {
        ShowCards(Singleton<CardBuilderNew>.Instance.GetHomeListWithOnboarding().Concat(Singleton<CardBuilderNew>.Instance.GetHomeList()));
        base.UpdateView(id);
    }
}
