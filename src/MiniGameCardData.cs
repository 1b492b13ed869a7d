using Think.Data.Models;

/// <summary>
/// Shows a mini game with a reason line (its description when no reason is given); opens the mini
/// game's entry page.
/// </summary>
public class MiniGameCardData : CardData
{
    private MiniGame _game;

    /// <summary>
    /// With usesPage the card expands into the entry page, otherwise a tap opens it.
    /// </summary>
    public MiniGameCardData(MiniGame game, bool usesPage, string reason)
    {
        _game = game;

        HeaderAlternative = "<upper>" + game.Title;
        ImageAlternative = game.IconURLFull;
        TypeText = string.IsNullOrEmpty(reason) ? game.Description : reason;
        AdjustedHeight = 120;
        Height = 120;
        CanFavorite = false;
        CanExpand = usesPage;

        SortString = game.Title;
    }

    public override string AssociatedId()
    {
        return _game.Id.ToString();
    }

    public override void OnEndExpand()
    {
        PageController.Instance.ShowMiniGameEntryPage(_game.Id, false);
    }
}
