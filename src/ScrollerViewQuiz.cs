using System;

/// <summary>
/// The Online game tab: its list holds the quiz cards that CardBuilderNew builds.
/// </summary>
public class ScrollerViewQuiz : CardScrollerView
{
    public override void UpdateView(Guid? id = null)
    {
        ShowCards(Singleton<CardBuilderNew>.Instance.GetQuizList());
        base.UpdateView(id);
    }
}
