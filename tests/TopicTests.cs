/*
 * Each test drives the running game through the shared fixture: it either calls page and manager
 * methods inside Engine.Run or taps handlers through the host, then waits for the frames that
 * carry asynchronous server results. Server state lives in Store, which the tests read only under
 * a lock because the fake server also works on it. The follow test compares the client's
 * FollowedTopics with the server's list. The two loading tests open one page and then another
 * before the first load ends, and check that the earlier response is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// Topics (issue 10): following and unfollowing a topic from its page, and picking topics to
/// follow when the user follows none; a topic or quiz page opened while another loads (issue 29).
/// </summary>
[Collection("game")]
public class TopicTests
{
    /// <summary>
    /// A topic the fake server knows; its page title loads as LEGENDS.
    /// </summary>
    static readonly Guid Legends = new Guid("ccc53b07-6c27-5524-879a-52ad6e2f88d2");

    readonly GameFixture _fixture;

    public TopicTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>
    /// Copies the list under the lock, so later assertions read a snapshot rather than a list the
    /// server may still be changing.
    /// </summary>
    static List<Guid> ServerFollowed()
    {
        lock (Store) return new List<Guid>(Store.FollowedTopics[UserManager.MyUserId]);
    }

    [Fact]
    public void FollowOnTheTopicPage_AddsTheTopicHereAndOnTheServer_AndUnfollowRemovesIt()
    {
        _fixture.FollowOnly();
        _fixture.GoHome();
        Engine.Run(() => PageController.Instance.ShowTopicPage(Legends, false));
        var page = Assert.IsType<TopicPage>(PageController.Instance.currentPage);
        // The title arrives asynchronously, so the test waits for it before checking the follow
        // button.
        Assert.True(_fixture.Host.RunUntil(() => page.TopicTitleHeader.text == "LEGENDS"));
        Assert.True(page.FollowObject.activeSelf);

        // The same handler follows or unfollows, depending on the page's current state.
        _fixture.Host.Execute("tap TopicPage.FollowClick");
        Assert.True(_fixture.Host.RunUntil(() => TopicManager.Instance.FollowedTopics.Any(x => x.Id == Legends)));
        // Exact equality with the single Legends entry shows the server list was empty before the
        // tap.
        Assert.Equal(new[] { Legends }, ServerFollowed());
        Assert.True(page.UnFollowObject.activeSelf);

        _fixture.Host.Execute("tap TopicPage.FollowClick");
        Assert.True(_fixture.Host.RunUntil(() => TopicManager.Instance.FollowedTopics.Count == 0));
        Assert.Empty(ServerFollowed());
        Assert.True(page.FollowObject.activeSelf);
    }

    [Fact]
    public void TopicPage_OpenedWhileAnotherTopicLoads_IsNotFilledByTheEarlierTopic()
    {
        _fixture.GoHome();
        // Legends, then a topic the server does not have, opened before Legends arrives.
        Engine.Run(() => PageController.Instance.ShowTopicPage(Legends, false));
        // A fresh Guid that the server has no topic for, so this page's own load never fills the
        // header.
        Engine.Run(() => PageController.Instance.ShowTopicPage(Guid.NewGuid(), false));
        var page = Assert.IsType<TopicPage>(PageController.Instance.currentPage);
        _fixture.Host.RunFrames(2f);
        // An empty header after two seconds shows that the Legends response, which arrives during
        // those frames, was not written into the newer page.
        Assert.Equal(string.Empty, page.TopicTitleHeader.text);
    }

    [Fact]
    public void CategoryPage_OpenedWhileAQuizLoads_KeepsTheCategoryLastOpened()
    {
        // A quiz published after the game fetched its quizzes is fetched when opened from a topic.
        var quiz = new Think.Data.Models.Category { Id = Guid.NewGuid(), LanguageId = Think.Data.Models.GameConstants.LanguageId_DANISH, Title = "Superliga", Active = true };
        // The quiz is added only on the server, after the game's quizzes were already fetched.
        lock (Store) Store.Categories.Add(quiz);
        _fixture.GoHome();
        Think.Data.Models.Category premierLeague = null;
        Engine.Run(() => CategoryManager.Instance.GetCategoryNew(MatchDriver.PremierLeague, MatchDriver.English, x => premierLeague = x));
        Assert.True(_fixture.Host.RunUntil(() => premierLeague != null));

        // A shell category carries only identifying fields, so opening it makes the page fetch the
        // full quiz.
        Engine.Run(() => PageController.Instance.ShowCategoryPage(new Think.Data.Models.Category { Id = quiz.Id, LanguageId = quiz.LanguageId, Title = quiz.Title, IsShell = true }, false));
        Engine.Run(() => PageController.Instance.ShowCategoryPage(premierLeague, false));
        var page = Assert.IsType<CategoryPage>(PageController.Instance.currentPage);
        _fixture.Host.RunFrames(2f);
        // The header still shows the category opened last, even though the quiz fetch finishes
        // later.
        Assert.Equal("PREMIER LEAGUE", page.Header.text);
    }

    static PickTopicDisplayTile Tile(string name)
    {
        // Single throws if no visible tile has that name or more than one does, which keeps the
        // lookup unambiguous.
        return UnityEngine.Object.FindObjectsOfType<PickTopicDisplayTile>().Single(x => x.gameObject.activeInHierarchy && x.NameText.text == name);
    }

    [Fact]
    public void PickTopics_WithNothingPickedRefusesToGoOn_WithOnePickedGoesHome()
    {
        // A user who follows no topic is asked to pick some on the home view.
        _fixture.FollowOnly();
        _fixture.GoHome();
        var page = Assert.IsType<PickTopicsPage>(PageController.Instance.currentPage);
        Assert.True(_fixture.Host.RunUntil(() => UnityEngine.Object.FindObjectsOfType<PickTopicDisplayTile>().Any(x => x.gameObject.activeInHierarchy)));

        _fixture.Host.Execute("tap PickTopicsPage.ContinueClick");
        // Continue with nothing picked keeps the same page open and only changes its label.
        Assert.Same(page, PageController.Instance.currentPage);
        Assert.Equal(LanguageManager.Instance.GetString("PICK_TOPIC_PAGE_NOTHING_PICKED").ToUpper(), page.ContinueText.text);

        // A top topic opens its topics; a tap on one of them follows it, and the home's topic content
        // is fetched again for it.
        var relevant = TopicManager.Instance.RelevantDataForUserList;
        Engine.Run(Tile("FOOTBALL").OnClick);
        Engine.Run(Tile("PREMIER LEAGUE").OnClick);
        // A reference comparison detects that the home's topic content was fetched again, not just
        // edited in place.
        Assert.True(_fixture.Host.RunUntil(() => TopicManager.Instance.FollowedTopics.Count == 1 && TopicManager.Instance.RelevantDataForUserList != relevant));
        Assert.Equal(LanguageManager.Instance.GetString("__FINISH").ToUpper(), page.ContinueText.text);

        _fixture.Host.Execute("tap PickTopicsPage.ContinueClick");
        // A null current page means the page was closed, leaving the home scroller view
        // underneath.
        Assert.Null(PageController.Instance.currentPage);
        Assert.Equal(Views.ScrollerProfile, NavigationManager.Instance.CurrentViewType);
        var firstContent = NavigationManager.Instance.CurrentView.GetComponentsInChildren<Card>().First(x => x.CurrentCard is TopicContentCardData);
        Assert.Equal(string.Format(LanguageManager.Instance.GetString("HOME_VIEW_DISPLAY_REASON"), "Premier League"), firstContent.TypeText.text);
    }
}
