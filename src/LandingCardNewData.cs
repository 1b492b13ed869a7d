/// <summary>
/// The search tab's first card, telling what can be searched; it does nothing when tapped.
/// </summary>
public class LandingCardNewData : CardData
{
    public LandingCardNewData()
    {
        Header = "<upper><language-string>CARD_SEARCH_LANDING_HEADER";
        Content = "<language-string>CARD_SEARCH_LANDING_CONTENT";
        AdjustedHeight = 128;
        Height = 128;
        CanFavorite = false;
        CanExpand = false;
    }
}
