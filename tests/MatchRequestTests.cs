/*
 * Checks how a match request from the category page turns into a bot match. With the match
 * tutorial had, the ranked button asks for a ranked match that pairs the user, as home, with the
 * store's bot user, and moves on through Preview to Match. Without the tutorial, the tutorial
 * button makes a tutorial match at once, with no request held in the store. A request refused by
 * the server, or dropped from the store while waiting, leaves no current match and shows a
 * message. Each test saves and restores the tutorial flag.
 */
using System;
using System.Linq;
using Think.Analytics;
using Think.Data.Models;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// Asking for a match (issue 6): a ranked request on the category page reaches a match against
/// the bot, the tutorial match before the match tutorial, and a request that fails.
/// </summary>
[Collection("game")]
public class MatchRequestTests
{
    /// <summary>
    /// The collection's shared fixture, passed in by xUnit.
    /// </summary>
    readonly GameFixture _fixture;

    public MatchRequestTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void RankedRequestOnTheCategoryPage_EndsWithAMatchOfTheUserAgainstTheBotInThatCategory()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            var page = MatchDriver.OpenCategoryPage(_fixture);
            // With the tutorial had, the ranked button is offered.
            Assert.True(page.RankedButton.activeSelf);
            Engine.Run(() => page.RandomTap(true));
            // Waits up to 20 seconds for the match preview view.
            Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Preview, 20f));

            var match = MatchManager.CurrentMatch;
            Assert.Equal(UserManager.MyUserId, match.HomeId);
            // The bot's id comes from the server store, so it is read under its lock.
            lock (Store) Assert.Equal(Store.BotUserId, match.AwayId);
            // The away side is played by the bot, shown by its client state.
            Assert.Equal(ClientState.Bot, match.State.AwayState);
            Assert.Equal(MatchDriver.PremierLeague, match.CategoryId);
            Assert.True(match.IsRanked);
            Assert.True(MatchManager.IsPlayingRandom);
            Assert.False(MatchManager.Instance.IsTutorialMatch);
            // The preview shows the away team's name from the match.
            Assert.Equal(match.AwayTeamName, Active<PreviewView>().AwayTeamName.text);
            // The preview goes on to the match.
            Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Match, 10f));
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            // The match is running, so the user gives up to end it.
            MatchDriver.GiveUp(_fixture);
        }
    }

    [Fact]
    public void BeforeTheMatchTutorial_TheCategoryPageAsksForTheTutorialMatch_AndAfterItForRankedOnes()
    {
        // Without the tutorial had, the page offers the tutorial match instead of ranked ones.
        var hadTutorial = MatchDriver.SetTutorialHad(false);
        try
        {
            var page = MatchDriver.OpenCategoryPage(_fixture);
            Assert.True(page.TutorialButton.activeSelf);
            Assert.False(page.RankedButton.activeSelf);
            // The tap time is kept to show the match came quicker than the matchmaking timeout.
            var asked = Time.time;
            Engine.Run(() => page.RandomTap(true));
            Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Preview, 20f));

            // Made at once, with no opponent sought.
            Assert.True(Time.time - asked < GameConstants.MATCHMAKING_TIMEOUT);
            var match = MatchManager.CurrentMatch;
            Assert.True(MatchManager.Instance.IsTutorialMatch);
            lock (Store)
            {
                Assert.Equal(Store.BotUserId, match.AwayId);
                // No stored request points at this match, so no matchmaking took place.
                Assert.DoesNotContain(Store.Requests.Values, x => x.MatchId == match.Id);
            }

            // Once the tutorial match is over, the page offers ranked matches.
            Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Match, 10f));
            // Giving up ends the tutorial match, after which the match tutorial counts as had.
            MatchDriver.GiveUp(_fixture);
            Assert.True(TutorialManager.Instance.HasHadTutorial(TutorialType.match_overall));
            Assert.True(MatchDriver.OpenCategoryPage(_fixture).RankedButton.activeSelf);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            _fixture.GoHome();
        }
    }

    [Fact]
    public void FailedRequest_LeavesNoCurrentMatch_AndTellsTheUser()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            // Refused: the server has no questions for the category.
            var unknown = new Category { Id = Guid.NewGuid(), LanguageId = MatchDriver.English };
            // A fresh category id has nothing on the server, so the request is refused.
            Engine.Run(() => MatchManager.Instance.RequestMatch(unknown, true, AnalyticsKeys.MatchActionTypes.RankedCategoryPage));
            Assert.True(_fixture.Host.RunUntil(() => NotificationManager.Instance.MessageHeader.gameObject.activeInHierarchy, 5f));
            // The refused request leaves no current match.
            Assert.Null(MatchManager.CurrentMatch);
            Assert.Equal(LanguageManager.Instance.GetString("MATCH_REQUEST_FAILED_HEADER"), NotificationManager.Instance.MessageHeader.text);
            // Dismisses the message before the next step.
            Engine.Run(() => NotificationManager.Instance.MessageOk());

            // Dropped while waiting: the server no longer holds the request at the next ping.
            var page = MatchDriver.OpenCategoryPage(_fixture);
            Engine.Run(() => page.RandomTap(false));
            MatchRequest held = null;
            Assert.True(_fixture.Host.RunUntil(() =>
            {
                // A request still waiting has an empty match id. The loop waits until the user's
                // request is held this way.
                lock (Store) held = Store.Requests.Values.FirstOrDefault(x => x.UserId == UserManager.MyUserId && x.MatchId == Guid.Empty);
                return held != null;
            }, 5f));
            lock (Store) Store.Requests.Remove(held.Id);
            // Once the request is gone, the next check shows the failure message.
            Assert.True(_fixture.Host.RunUntil(() => NotificationManager.Instance.MessageHeader.gameObject.activeInHierarchy, 5f));
            Assert.Null(MatchManager.CurrentMatch);
            // Runs for two more than the matchmaking timeout, so any late match would have shown a
            // preview by now.
            _fixture.Host.RunFrames(GameConstants.MATCHMAKING_TIMEOUT + 2);
            Assert.NotEqual(Views.Preview, NavigationManager.Instance.CurrentViewType);
            Engine.Run(() => NotificationManager.Instance.MessageOk());
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            _fixture.GoHome();
        }
    }
}
