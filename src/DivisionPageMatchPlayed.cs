using System;
using Think.Data.Models;

/// <summary>
/// One match of the season on the division page: the opponent, the quiz and the score; a tap opens
/// the match's review.
/// </summary>
public class DivisionPageMatchPlayed : MatchesPlayedPageElement
{
    /// <summary>
    /// A null result shows nothing.
    /// </summary>
    public void Show(MatchResult result)
    {
        Show(result, new DateTime());
    }

    /// <summary>
    /// Lets go of the opponent's picture while the page is hidden.
    /// </summary>
    public void Hide()
    {
        OpponentPicture.texture = Singleton<ImageManager>.Instance.placeholderTexture;
    }
}
