/*
 * These tests run ranked matches, or feed match results straight into the user manager, and then
 * check the user's Season, the division page and the post-match statistics. The current user's
 * season, the tutorial flag and the home view are all shared with other tests in the collection,
 * so each test saves what it changes and restores it in a finally block. OpenDivisionPage reaches
 * the page by tapping the Online tab's season card, and Div looks a division up by its Index.
 */
using System;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

/// <summary>
/// After the match (issue 8): a won ranked match in the season and the history, promotion and
/// relegation by the season's rules, and the post-match statistics.
/// </summary>
[Collection("game")]
public class PostMatchTests
{
    readonly GameFixture _fixture;

    public PostMatchTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>The division page as the user opens it: the Online game tab's season card.</summary>
    DivisionPage OpenDivisionPage()
    {
        _fixture.GoHome();
        _fixture.Host.Execute("tap FooterElementOnlineGame.OnClick");
        // Single requires exactly one season card on the tab; its OnTap handler runs on the
        // engine.
        Engine.Run(Cards(Views.ScrollerOnlineGame).Single(x => x.CurrentCard is SeasonCardData).OnTap);
        Assert.True(_fixture.Host.RunUntil(() => PageController.Instance.currentPage is DivisionPage));
        // Half a second of frames lets the page fill in before its text is read.
        _fixture.Host.RunFrames(0.5f);
        return (DivisionPage)PageController.Instance.currentPage;
    }

    static Division Div(int index)
    {
        // Throws unless exactly one division has the given index.
        return DivisionManager.Divisions.Single(x => x.Index == index);
    }

    [Fact]
    public void WonRankedMatch_AddsItsPointsToTheSeason_AndShowsAsAWinInTheHistory()
    {
        User opponent;
        var token = _fixture.NewPlayer("Chris", out opponent);
        // A player who has not set a country.
        opponent.CountryId = Guid.Empty;
        var user = UserManager.Instance.CurrentUser;
        var oldSeason = user.CurrentSeason;
        // A fresh season with no points, so the single win below can be checked against exact
        // numbers.
        var season = new Season(UserManager.MyUserId, 1, Div(3));
        user.CurrentSeason = season;
        // SetTutorialHad returns the previous value, which the finally block puts back.
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            // The user and another player ask for the same ranked quiz; the other player gives up.
            var page = MatchDriver.OpenCategoryPage(_fixture);
            Engine.Run(() => page.RandomTap(true));
            // The opponent's request is posted only once the user's own request is in the Store
            // and not yet tied to a match (MatchId still empty), so the two can be paired.
            Assert.True(_fixture.Host.RunUntil(() => { lock (Store) return Store.Requests.Values.Any(x => x.UserId == UserManager.MyUserId && x.MatchId == Guid.Empty); }, 5f));
            _fixture.Post(token, "matches/RequestMatchNew", new { request = new MatchRequest { Id = Guid.NewGuid(), UserId = opponent.Id, CategoryId = MatchDriver.PremierLeague, LanguageId = MatchDriver.English, IsRanked = true } });
            Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Preview, 20f));
            Assert.Equal(opponent.TeamName, Active<PreviewView>().AwayTeamName.text);
            Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Match, 20f));
            var match = MatchManager.CurrentMatch;
            Assert.Equal(opponent.Id, match.AwayId);
            // The forfeit is posted with the opponent's token, so the user is the winner.
            _fixture.Post(token, "matches/ForfeitMatch", new { matchId = match.Id });
            Assert.True(_fixture.Host.RunUntil(() => PageController.Instance.currentPage is PostMatchPAgeManager && MatchManager.CurrentMatchResult != null, 30f));

            Assert.Equal(UserManager.MyUserId, MatchManager.CurrentMatchResult.Winner);
            // Same checks that the existing season object was updated rather than replaced.
            Assert.Same(season, user.CurrentSeason);
            Assert.Equal(3, season.Points);
            Assert.Equal(1, season.MatchesPlayed);

            // The newest row of the history is this match, coloured as a win.
            var divisionPage = OpenDivisionPage();
            Engine.Run(divisionPage.SeeAllMatches);
            _fixture.Host.RunFrames(1f);
            // The exact-type check leaves out subclasses of the row; only an active row whose
            // result content shows is taken.
            var row = UnityEngine.Object.FindObjectsOfType<MatchesPlayedPageElement>().First(x => x.GetType() == typeof(MatchesPlayedPageElement) && x.gameObject.activeInHierarchy && x.ResultContent.activeSelf);
            // For an opponent named "Chris", the row expects "C. " followed by the last name.
            Assert.Equal("C. " + opponent.LastName, row.OpponentName.text);
            Assert.Equal("0-0", row.Result.text);
            Assert.Equal(ColorManager.Instance.GetColor(ThinkColorType.Green), row.ResultBackground.GetComponent<Image>().color);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            user.CurrentSeason = oldSeason;
            _fixture.GoHome();
        }
    }

    [Fact]
    public void SeasonAtItsLimits_MovesByOneRule_InTheSeasonAndOnTheDivisionPage()
    {
        var user = UserManager.Instance.CurrentUser;
        var oldSeason = user.CurrentSeason;
        // Builds a ranked result with the user at home against a random away id: 1-0 when won, 0-1
        // otherwise.
        Func<bool, MatchResult> result = won => new MatchResult { HomeUserId = UserManager.MyUserId, AwayUserId = Guid.NewGuid(), HomeScore = won ? 1 : 0, AwayScore = won ? 0 : 1, IsRanked = true };
        // Sets up season 4 one match short of the division's MatchCount, applies the last result,
        // checks that season 5 has started with zero points, and returns the new division's index.
        Func<int, int, bool, int> lastMatch = (division, points, won) =>
        {
            user.CurrentSeason = new Season(UserManager.MyUserId, 4, Div(division)) { Points = points, MatchesPlayed = Div(division).MatchCount - 1 };
            Engine.Run(() => UserManager.Instance.UpdateSeasonWithMatchResult(result(won)));
            Assert.Equal(5, user.CurrentSeason.SeasonNumber);
            Assert.Equal(0, user.CurrentSeason.Points);
            return user.CurrentSeason.Division;
        };
        try
        {
            // Index 1 is the top division: promotion goes one index down, relegation one up, and
            // the top division (no promotion limit) keeps its champion.
            Assert.Equal(2, lastMatch(3, Div(3).PromotionLimit - 3, true));
            // The new season carries the promotion limit of the division it moved into.
            Assert.Equal(Div(2).PromotionLimit, user.CurrentSeason.PromotionLimit);
            // A loss leaves division 2 two points short of its relegation limit, so the user drops
            // to division 3.
            Assert.Equal(3, lastMatch(2, Div(2).RelegationLimit - 2, false));
            // Finishing on the relegation limit and then winning keeps the user in division 3.
            Assert.Equal(3, lastMatch(3, Div(3).RelegationLimit, true));
            Assert.Equal(1, lastMatch(1, Div(1).WinLimit, true));

            // The division page names the same neighbours.
            Func<int, int, string> subHeader = (division, points) =>
            {
                // Two matches played puts the season mid-way, so the sub-header shows a target
                // rather than an end result.
                user.CurrentSeason = new Season(UserManager.MyUserId, 1, Div(division)) { Points = points, MatchesPlayed = 2 };
                return OpenDivisionPage().DivSubHeader.text;
            };
            Func<int, string> name = index => LanguageManager.Instance.GetString(Div(index).NameString).ToUpper();
            // Sitting on the relegation limit, the text names division 2, the one above; with zero
            // points it names division 4, the one below.
            Assert.Contains(name(2), subHeader(3, Div(3).RelegationLimit));
            Assert.Contains(name(4), subHeader(3, 0));
            // The top division has no promotion but does relegate.
            Assert.Contains(name(2), subHeader(1, Div(1).RelegationLimit - 1));
            // For example, at WinLimit minus 14 points the title text has "{points}" replaced with
            // "14" and is then upper-cased.
            Assert.Equal(LanguageManager.Instance.GetString("PAGE_DIVISION_POINTS_FROM_TITLE").Replace("{points}", "14").ToUpper(), subHeader(1, Div(1).WinLimit - 14));
        }
        finally
        {
            user.CurrentSeason = oldSeason;
            _fixture.GoHome();
        }
    }

    [Fact]
    public void PostMatchStatistics_ShowTheMatchsOwnMoves()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            MatchDriver.StartBotMatch(_fixture, false);
            // Plays for up to 300 s until the user has made at least two moves and it is their
            // turn to move again.
            Assert.True(MatchDriver.PlayUntil(_fixture, () => MatchManager.CurrentMatch.Moves.Count(x => x.UserId == UserManager.MyUserId) >= 2 && MatchManager.MyClientState == ClientState.Moving, 300f));
            // The user's own client forfeits, which still ends on the post-match page.
            Engine.Run(() => MatchManager.Instance.ForfeitMatch(MatchManager.CurrentMatch.Id));
            Assert.True(_fixture.Host.RunUntil(() => PageController.Instance.currentPage is PostMatchPAgeManager, 30f));

            var match = MatchManager.CurrentMatch;
            var stats = Active<PostMatchPageStatistics>().StatObjects;
            Func<Guid, int> shots = side => match.Moves.Count(x => x.UserId == side && x.MoveType == MoveType.Shot);
            // A move counts for a side when that side's answer has Choice 1, using Answer if the
            // side made the move and OpponentAnswer otherwise.
            Func<Guid, int> right = side => match.Moves.Count(x => (x.UserId == side ? x.Answer : x.OpponentAnswer).Choice == 1);
            Assert.Equal(shots(match.HomeId).ToString(), stats[4].HomeValue.text);
            Assert.Equal(shots(match.AwayId).ToString(), stats[4].AwayValue.text);
            Assert.Equal(right(match.HomeId).ToString(), stats[6].HomeValue.text);
            Assert.Equal(right(match.AwayId).ToString(), stats[6].AwayValue.text);
            // Makes sure the home shot count compared above is not trivially zero.
            Assert.True(shots(match.HomeId) >= 2);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            _fixture.GoHome();
        }
    }
}
