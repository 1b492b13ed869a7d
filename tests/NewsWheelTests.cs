using System;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// The news wheel (issue 12): a spin costs a life unless the spinner holds a heart, right answers
/// count toward the next level item and a right level answer gains a level, and a friend's answer
/// to the same item shows on the overlays.
/// </summary>
[Collection("game")]
public class NewsWheelTests
{
    readonly GameFixture _fixture;

    public NewsWheelTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    static T Get<T>() where T : Component { return Scene.Get<T>(); }

    /// <summary>The user's progress (a new object after each fetch).</summary>
    static NewsGameUserObject Data { get { return NewsGameManager.Instance.UserData; } }

    /// <summary>The News tab, as a tap opens it, once the wheel is set up; debugWheel is the
    /// wheel's own switch that spins without a life.</summary>
    NewsWheelGame OpenNews(bool debugWheel)
    {
        _fixture.GoHome();
        var wheel = Get<ScrollerViewNews>().Wheel;
        wheel.DebugWheel = debugWheel;
        wheel.CurrentLevelText.text = string.Empty;
        _fixture.Host.Execute("tap FooterElementNews.OnClick");
        Assert.True(_fixture.Host.RunUntil(() => wheel.CurrentLevelText.text != string.Empty));
        // The friends' answers to the wheel's items arrive.
        _fixture.Host.RunFrames(0.5f);
        return wheel;
    }

    bool Spin()
    {
        _fixture.Host.Execute("tap NewsWheelGame.SpinWheel");
        return _fixture.Host.RunUntil(() => Get<NewsWheelAcceptCategoryOverlay>().gameObject.activeSelf, 5f);
    }

    /// <summary>Answers the question shown, right or wrong.</summary>
    void Answer(bool right)
    {
        var overlay = Get<NewsWheelQuestionOverlay>();
        var item = NewsItemManager.Instance.NewsItems.First(x => x.QuestionText == overlay.QuestionText.text);
        var index = Array.FindIndex(overlay.AnswerTexts, x => (x.text == item.CorrectAnswer) == right);
        _fixture.Host.Execute("tap NewsWheelQuestionOverlay.AnswerClick " + index);
    }

    void SpinPlayAndAnswerRight()
    {
        Assert.True(Spin());
        _fixture.Host.Execute("tap NewsWheelAcceptCategoryOverlay.PlayClick");
        Answer(true);
        _fixture.Host.Execute("tap NewsWheelOpponentPostGameOverlay.OKClick");
    }

    void BenAnswers(NewsItem item, bool right)
    {
        _fixture.Post("ben-token", "newsItems/UpdateNewsItemAnswer", new { answer = new NewsItemAnswer { NewsItemId = item.Id, Answered = true, WasCorrect = right } });
    }

    [Fact]
    public void Spin_WithNoLifeLeftIsRefused_WithALifeSpendsOne_AndTheHeartSpinsFreeUntilAWrongAnswer()
    {
        OpenNews(false);
        var games = NewsGameManager.Instance;
        var accept = Get<NewsWheelAcceptCategoryOverlay>();
        Engine.Run(() => games.UseHeartInSpinner());
        var lives = games.Lives;

        Assert.True(Spin());
        Assert.Equal(lives - 1, games.Lives);
        Assert.True(games.UserData.HasActiveHeart);
        _fixture.Host.Execute("tap NewsWheelAcceptCategoryOverlay.ReRollClick");
        Assert.False(accept.gameObject.activeSelf);
        Assert.Equal(lives - 2, games.Lives);
        // The heart in the spinner spins again without a life.
        Assert.True(Spin());
        Assert.Equal(lives - 2, games.Lives);

        Engine.Run(() => { while (games.Lives > 0) games.UseLife(); });
        _fixture.Host.Execute("tap NewsWheelAcceptCategoryOverlay.ReRollClick");
        Assert.True(accept.gameObject.activeSelf);
        // A wrong answer takes the heart; with no life left the next spin is refused.
        _fixture.Host.Execute("tap NewsWheelAcceptCategoryOverlay.PlayClick");
        Answer(false);
        _fixture.Host.Execute("tap NewsWheelOpponentPostGameOverlay.OKClick");
        Assert.False(games.UserData.HasActiveHeart);
        Assert.False(Spin());
        Assert.Equal(0, games.Lives);
    }

    [Fact]
    public void RightAnswersCountTowardTheLevel_ThreeAddALevelItem_AndARightLevelAnswerGainsALevel()
    {
        var wheel = OpenNews(true);
        int level = Data.Level, levelItems = Data.NumberOfLevelItemsInWheel;
        for (var count = Data.CurrentCorrectAnswerCount + 1; count < 3; count++)
        {
            SpinPlayAndAnswerRight();
            Assert.Equal(count, Data.CurrentCorrectAnswerCount);
            Assert.Equal(1f, wheel.QuestionLevelTabs[count - 1].color.a);
        }
        // The third right answer starts the count again and puts a level item on the wheel.
        SpinPlayAndAnswerRight();
        Assert.Equal(0, Data.CurrentCorrectAnswerCount);
        Assert.Equal(levelItems + 1, Data.NumberOfLevelItemsInWheel);
        Assert.Contains(wheel.WheelIcons, x => x.gameObject.activeSelf);
        var levelItem = NewsItemManager.Instance.NewsItems.Single(x => x.IsLevelQuestion && !NewsItemManager.Instance.NewsItemAnswers.Exists(a => a.NewsItemId == x.Id));

        // A friend answered it too: the result shows after the level screen.
        _fixture.MakeFriend(Ben);
        BenAnswers(levelItem, false);
        OpenNews(true);
        Engine.Run(() => Get<NewsWheelQuestionOverlay>().ShowWithQuestion(levelItem));
        Answer(true);
        Assert.Equal(level + 1, Data.Level);
        Assert.Equal("LEVEL " + (level + 1), Get<NewsWheelLevelUpoverlay>().LevelHeader.text);
        Assert.False(Get<NewsWheelOpponentPostGameOverlay>().gameObject.activeSelf);
        _fixture.Host.Execute("tap NewsWheelLevelUpoverlay.ContinueClick");
        Assert.True(Get<NewsWheelOpponentPostGameOverlay>().gameObject.activeSelf);
        Assert.True(_fixture.Host.RunUntil(() => { lock (Store) return Store.NewsGames[UserManager.MyUserId].Level == level + 1; }));
        _fixture.Host.Execute("tap NewsWheelOpponentPostGameOverlay.OKClick");
    }

    [Fact]
    public void AFriendsAnswerToTheSameItem_ShowsOnTheAcceptAndTheOpponentOverlay()
    {
        OpenNews(true);
        _fixture.MakeFriend(Ben);
        // Ben has answered every item wrong; the tab, opened again, fetches the answers.
        foreach (var item in NewsItemManager.Instance.NewsItems) BenAnswers(item, false);
        OpenNews(true);
        Assert.True(Spin());
        var accept = Get<NewsWheelAcceptCategoryOverlay>();
        Assert.Equal("Ben Walker", accept.OpponentName.text);
        Assert.True(accept.OpponentObject.activeSelf);

        _fixture.Host.Execute("tap NewsWheelAcceptCategoryOverlay.PlayClick");
        Answer(true);
        // A level item the spin may land on shows the level screen first.
        if (Get<NewsWheelLevelUpoverlay>().gameObject.activeSelf) _fixture.Host.Execute("tap NewsWheelLevelUpoverlay.ContinueClick");
        var post = Get<NewsWheelOpponentPostGameOverlay>();
        Assert.True(post.gameObject.activeSelf);
        Assert.Equal("YOU WIN", post.Header.text);
        Assert.Equal("Ben Walker", post.OpponentName.text);
        lock (Store) Assert.Equal("Level " + Store.NewsGames[Ben].Level, post.OpponentLevel.text);
        _fixture.Host.Execute("tap NewsWheelOpponentPostGameOverlay.OKClick");
    }
}
