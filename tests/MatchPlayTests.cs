using System;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays a match against the bot as a user would, through the game's own taps: asks for it on the
/// Premier League category page, shoots at the bot's keeper whenever the ball is the user's, and
/// answers each question right.
/// </summary>
static class MatchDriver
{
    public static readonly Guid PremierLeague = new Guid("9a38e802-398b-5395-af9c-efdf3701d6eb");
    public static readonly Guid English = new Guid("14f241af-384a-4463-bb8b-745fb1c79fd2");
    static readonly string TutorialKey = "tutorial_had_" + TutorialType.match_overall;

    public static T Active<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(x => x.gameObject.activeInHierarchy);
    }

    /// <summary>Marks the match tutorial as had or not; returns what it was.</summary>
    public static bool SetTutorialHad(bool had)
    {
        var was = StorageManager.Load<bool>(TutorialKey);
        StorageManager.Save(TutorialKey, had);
        return was;
    }

    public static CategoryPage OpenCategoryPage(GameFixture fixture)
    {
        fixture.GoHome();
        Category category = null;
        Engine.Run(() => CategoryManager.Instance.GetCategoryNew(PremierLeague, English, x => category = x));
        Assert.True(fixture.Host.RunUntil(() => category != null));
        Engine.Run(() => PageController.Instance.ShowCategoryPage(category, false));
        fixture.Host.RunFrames(0.5f);
        return Active<CategoryPage>();
    }

    /// <summary>Asks for a random match on the category page; waits until the match view plays it.</summary>
    public static void StartBotMatch(GameFixture fixture, bool ranked)
    {
        var page = OpenCategoryPage(fixture);
        Engine.Run(() => page.RandomTap(ranked));
        Assert.True(fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Match && MatchManager.MyClientState == ClientState.Moving, 40f));
    }

    /// <summary>Plays until the condition holds: shoots when the ball is the user's (unless not
    /// aiming), answers each open question right.</summary>
    public static bool PlayUntil(GameFixture fixture, Func<bool> done, float maxSeconds, bool aim = true)
    {
        return fixture.Host.RunUntil(() =>
        {
            if (done()) return true;
            Act(aim);
            return false;
        }, maxSeconds);
    }

    static Move _shownMove;
    static float _shownAt;

    static void Act(bool aim)
    {
        var match = MatchManager.CurrentMatch;
        var move = MatchManager.Instance.MoveToBeSubmitted;
        if (aim && MatchManager.IsMyTurn && MatchManager.MyClientState == ClientState.Moving && move == null && GameCourtManager.Instance.MyPlayerDrag.DragEnabled)
        {
            var panel = Active<MatchViewDragPanel>();
            var keeper = UnityEngine.Object.FindObjectsOfType<PlayerController>().First(x => x.Player.UserId == MatchManager.OppUserId && x.Player.Position == Position.Goalkeeper);
            Engine.Run(() =>
            {
                panel.OnPointerDown(null);
                keeper.OnPointerEnter(null);
                panel.OnPointerUp(null);
            });
        }
        var buttons = Active<StandardQuestionButtons>();
        if (buttons != null && move != null && !QuestionOverlay._haveAnswered)
        {
            // A second to read the answers, as a player takes (the bot's answer times follow the
            // user's).
            if (move != _shownMove)
            {
                _shownMove = move;
                _shownAt = Time.time;
            }
            if (Time.time - _shownAt < 1f)
            {
                return;
            }
            var correct = match.Questions.Find(x => x.Id == move.QuestionId).CorrectAnswer.ToUpper();
            var index = buttons.ButtonTexts.FindIndex(x => x.text == correct);
            Engine.Run(() => buttons.AnswerClick(index));
        }
    }

    /// <summary>Gives up a match still in play, waits for the post-match page and goes home.</summary>
    public static void GiveUp(GameFixture fixture)
    {
        if (MatchManager.CurrentMatch != null && MatchManager.CurrentMatch.CompletedOn == null)
        {
            Engine.Run(() => MatchManager.Instance.ForfeitMatch(MatchManager.CurrentMatch.Id));
        }
        fixture.Host.RunUntil(() => PageController.Instance.currentPage is PostMatchPAgeManager, 20f);
        fixture.GoHome();
    }
}

/// <summary>
/// Playing a match against the bot (issue 7): a whole match to the final whistle, a forfeit, a
/// lifeline's use, and a possession that runs out of time.
/// </summary>
[Collection("game")]
public class MatchPlayTests
{
    readonly GameFixture _fixture;

    public MatchPlayTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void WholeMatchAgainstTheBot_EndsFinished_WithAResultWhoseScoreIsTheGoalsOfItsMoves()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            MatchDriver.StartBotMatch(_fixture, false);
            Assert.True(MatchDriver.PlayUntil(_fixture, () => PageController.Instance.currentPage is PostMatchPAgeManager && MatchManager.CurrentMatchResult != null, 600f));

            var match = MatchManager.CurrentMatch;
            var result = MatchManager.CurrentMatchResult;
            Assert.Equal(ClientState.Finished, MatchManager.MyClientState);
            Assert.Equal(GameConstants.MOVES_PER_MATCH, match.Moves.Count);
            // A goal: a shot whose question the shooter won, not blocked by the other side.
            Func<Guid, int> goals = side => match.Moves.Count(m => m.UserId == side && m.MoveType == MoveType.Shot && m.CorrectUserId == side
                && !match.Lifelines.Any(l => l.UserId != side && l.UsedOnQuestion == m.QuestionId && l.LifelineId == GameConstants.LIFELINE_BLOCK_ID));
            Assert.Equal(goals(match.HomeId), result.HomeScore);
            Assert.Equal(goals(match.AwayId), result.AwayScore);
            lock (GameServer.GameServerHost.Store) Assert.Equal(GameConstants.MOVES_PER_MATCH, GameServer.GameServerHost.Store.Matches[match.Id].Moves.Count);
            Assert.Equal(result.HomeScore + " - " + result.AwayScore, MatchDriver.Active<PostMatchPAgeManager>().Score.text);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            _fixture.GoHome();
        }
    }

    [Fact]
    public void ForfeitFromTheTimerBar_EndsTheMatchWithTheUserAsForfeiter()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            MatchDriver.StartBotMatch(_fixture, false);
            var match = MatchManager.CurrentMatch;
            // A long press on the clock asks first; yes gives up.
            Engine.Run(() => MatchDriver.Active<MatchTimerBarUI>().OnLongTab());
            Assert.True(NotificationManager.Instance.OptionHeader.gameObject.activeInHierarchy);
            Engine.Run(() => NotificationManager.Instance.OptionYes());
            Assert.True(_fixture.Host.RunUntil(() => PageController.Instance.currentPage is PostMatchPAgeManager && MatchManager.CurrentMatchResult != null, 30f));

            Assert.Equal(ClientState.Forfeited, MatchManager.MyClientState);
            Assert.Equal(UserManager.MyUserId, match.ForfeitedBy);
            Assert.Equal(UserManager.MyUserId, MatchManager.CurrentMatchResult.ForfeitedBy);
            Assert.Equal(match.AwayId, MatchManager.CurrentMatchResult.Winner);
            lock (GameServer.GameServerHost.Store) Assert.Equal(UserManager.MyUserId, GameServer.GameServerHost.Store.Matches[match.Id].ForfeitedBy);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            _fixture.GoHome();
        }
    }

    [Fact]
    public void LifelineWonAfterAMove_IsUsableOnTheNextQuestion_AndNotTwice()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            MatchDriver.StartBotMatch(_fixture, false);
            // Won as MatchView hands it on after a won question.
            var fiftyFifty = LifelineManager.Instance.GetLifeline(GameConstants.LIFELINE_FIFTY_FIFTY_ID);
            Engine.Run(() => MatchManager.Instance.ReceivedLifeline(fiftyFifty));
            var state = MatchManager.CurrentMatch.Lifelines.Single(x => x.UserId == UserManager.MyUserId);

            // The next question shows it as a button, usable until the user answers.
            LifelineButtonUI button = null;
            Assert.True(MatchDriver.PlayUntil(_fixture, () => (button = MatchDriver.Active<LifelineButtonUI>()) != null && MatchDriver.Active<StandardQuestionButtons>() != null, 60f));
            Assert.Same(state, button.lifelineState);
            Assert.True(LifelineHelper.IsLifelineUsable(UserManager.MyUserId, MatchManager.OppUserId, state));
            var used = 0;
            Action<LifelineState> count = x => used++;
            MatchManager.LifelineUsed += count;
            try
            {
                Engine.Run(() => button.button.onClick.Invoke());
                Engine.Run(() => button.button.onClick.Invoke());
            }
            finally
            {
                MatchManager.LifelineUsed -= count;
            }
            Assert.Equal(1, used);
            Assert.Equal(MatchManager.Instance.MoveToBeSubmitted.QuestionId, state.UsedOnQuestion);
            Assert.False(LifelineHelper.IsLifelineUsable(UserManager.MyUserId, MatchManager.OppUserId, state));
            // Fifty-fifty leaves the right answer and one wrong one.
            var buttons = MatchDriver.Active<StandardQuestionButtons>();
            Assert.Equal(2, buttons.ButtonObjects.Count(x => x.gameObject.activeSelf));
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            MatchDriver.GiveUp(_fixture);
        }
    }

    [Fact]
    public void PossessionNotPlayedInTime_BecomesAFumbleMove()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            MatchDriver.StartBotMatch(_fixture, false);
            Assert.True(MatchDriver.PlayUntil(_fixture, () => MatchManager.IsMyTurn && MatchManager.MyClientState == ClientState.Moving && MatchManager.Instance.MoveToBeSubmitted == null, 120f, false));
            var holder = MatchManager.CurrentMatch.State.InPossession;
            var start = Time.time;

            // The user does not aim: when the possession time is up the ball is fumbled.
            Assert.True(_fixture.Host.RunUntil(() => MatchManager.Instance.MoveToBeSubmitted != null, 20f));
            var move = MatchManager.Instance.MoveToBeSubmitted;
            Assert.True(Time.time - start >= MatchView.PossessionTimeMax);
            Assert.Equal(UserManager.MyUserId, move.UserId);
            Assert.Equal(holder, move.SourcePlayerId);
            Assert.Null(move.TargetPlayerId);
            Assert.Equal(MoveType.Pass, move.MoveType);
            Assert.Equal((double)PrecisionType.Failure, move.Precision);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            MatchDriver.GiveUp(_fixture);
        }
    }
}
