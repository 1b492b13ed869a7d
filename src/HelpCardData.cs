/// <summary>
/// A help text with an icon, such as the tutorial's first card; it does nothing when tapped.
/// </summary>
public class HelpCardData : CardData
{
    public HelpCardData(string header, string content, string icon)
    {
        Header = header;
        Content = content;
        Icon = icon;
        IconColor = "#5caade";
        AdjustedHeight = 200;
        Height = 200;
        CanFavorite = false;
        CanExpand = false;
    }
}
