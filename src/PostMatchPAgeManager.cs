using System.Collections.Generic;
using SVGImporter;
using Think.Data.Models;
using UnityEngine.UI;

/// <summary>
/// The page after a match: the score with both managers, the match's category, the statistics and
/// lifelines of the match's own moves, and the coins earned counting up, with confetti on a win.
/// </summary>
public class PostMatchPAgeManager : Page
{
    public Text HomeName;
    public Text AwayName;
    public Text Score;
    public Text CategoryTitle;
    public SVGImage CategoryIcon;
    public PostMatchPageStatistics Statistics;
    public PostMatchPageLifelineComponent LifelineComponent;
    public PostMatchPageCoinComponent CoinComponent;
    public List<PostMatchPageGroupSizer> GroupSizers = new List<PostMatchPageGroupSizer>();

    /// <summary>
    /// The result can still be on its way from the server; the page then shows the match as played
    /// here. animate counts the coins up and celebrates a win, unless the page is shown again on
    /// the way back.
    /// </summary>
    public void Show(MatchResult result, bool animate, bool wasBack)
    {
        Match match = result == null || result == MatchManager.CurrentMatchResult ? MatchManager.CurrentMatch : null;

        Header.text = Singleton<LanguageManager>.Instance.GetString("PAGE_POSTMATCH_HEADER").ToUpper();
        HomeName.text = result != null ? UserHelper.GetDisplayName(result.HomeFirstName, result.HomeLastName) : UserHelper.GetDisplayName(match.HomeFirstName, match.HomeLastName);
        AwayName.text = result != null ? UserHelper.GetDisplayName(result.AwayFirstName, result.AwayLastName) : UserHelper.GetDisplayName(match.AwayFirstName, match.AwayLastName);
        Score.text = result != null ? result.HomeScore + " - " + result.AwayScore : match.HomeGoals + " - " + match.AwayGoals;

        Statistics.Show(match);
        LifelineComponent.Show(match);
        if (animate && !wasBack)
        {
            CoinComponent.Init(match != null ? match.Id : result.MatchId, result);
            bool won = result != null ? result.Winner == UserManager.MyUserId : MatchManager.Instance.CurrentlyWinning;
            if (won)
            {
                ConfettiController.Instance.DoConfettiBurst(10);
            }
        }
        foreach (PostMatchPageGroupSizer sizer in GroupSizers)
        {
            sizer.ResizeComponent();
        }
        ContentLoaded();

        CategoryTitle.text = string.Empty;
        Singleton<CategoryManager>.Instance.GetCategoryNew(result != null ? result.CategoryId : match.CategoryId, result != null ? result.LanguageId : match.LanguageId, (category) =>
        {
            if (category != null)
            {
                CategoryTitle.text = category.Title.ToUpper();
                CategoryIcon.vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(category.IsAuthorPelbenix ? "pelbenix-logo" : "ball");
            }
        });
    }
}
