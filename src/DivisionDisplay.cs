using Think.Data.Models;

/// <summary>
/// The division page's wheel: a season's points against its division's limits.
/// </summary>
public class DivisionDisplay : DivisionWheel
{
    public void SetSeasonData(Season season)
    {
        InitWithSeason(season);
    }
}
