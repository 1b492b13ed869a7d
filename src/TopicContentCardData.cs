using Think.Data.Models;

/// <summary>
/// Shows one piece of a topic's content with the reason it is shown (its description when no
/// reason is given); opens the topic's page.
/// </summary>
public class TopicContentCardData : CardData
{
    private TopicContent _content;

    public TopicContentCardData(TopicContent content, string reason)
    {
        _content = content;

        HeaderAlternative = "<upper>" + content.Title;
        ImageAlternative = content.IconURL;
        TypeText = string.IsNullOrEmpty(reason) ? content.Description : reason;
        AdjustedHeight = 120;
        Height = 120;
        CanFavorite = false;

        SortString = content.Title;
    }

    public override string AssociatedId()
    {
        return _content.ContentId.ToString();
    }

    public override void OnEndExpand()
    {
        PageController.Instance.ShowTopicPage(_content.TopcId, false);
    }
}
