using System.Linq;
using Think.Data.Models;

/// <summary>
/// Shows the user's season: the division and the points so far; opens the division page.
/// </summary>
public class SeasonCardData : CardData
{
    public SeasonCardData(Season season)
    {
        // As on the division wheel, a division missing from the list is shown as "?".
        var division = DivisionManager.Divisions.FirstOrDefault(x => x.Index == season.Division);
        HeaderAlternative = division != null ? "<upper><language-string>" + division.NameString : "?";
        TypeText = LanguageManager.Instance.GetString("DIVISIONDISPLAY_CURRENT_POINTS").Replace("{points}", season.Points.ToString());
        TypeIcon = "trophy";
        AdjustedHeight = 120;
        Height = 120;
        CanFavorite = false;
    }

    public override void OnEndExpand()
    {
        PageController.Instance.ShowDivisionPage(false);
    }
}
