/// <summary>
/// Invites the user to pick topics to follow; opens the pick-topics page.
/// </summary>
public class PickTopicsCard : CardData
{
    public PickTopicsCard()
    {
        Header = "<upper><language-string>CARD_PICK_TOPICS_HEADER";
        Content = "<language-string>CARD_PICK_TOPICS_CONTENT";
        AdjustedHeight = 128;
        Height = 128;
        CanFavorite = false;
    }

    public override void OnEndExpand()
    {
        PageController.Instance.ShowPickTopicsPage(false, false);
    }
}
