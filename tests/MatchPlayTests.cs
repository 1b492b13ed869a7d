/*
 * Plays matches against the bot through the shared game fixture and checks the results: a full
 * match's score against its moves, a forfeit from the clock, a lifeline used once, a possession
 * left to run out, the bot's wrong answers, and bot tuning read under a comma-decimal culture.
 * Each match test saves the tutorial flag that SetTutorialHad returns and starts a bot match. It
 * then advances the game with PlayUntil or Host.RunUntil under a time limit. A finally block
 * restores the flag and leaves through GoHome or GiveUp, so the next test in the collection starts
 * from a known screen.
 */
using System;
using System.Globalization;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// Playing a match against the bot (issue 7): a whole match to the final whistle, a forfeit, a
/// lifeline's use, a possession that runs out of time, and the bot's answers and tuning.
/// </summary>
[Collection("game")]
public class MatchPlayTests
{
    /// <summary>
    /// The collection's shared fixture, which xUnit passes in because the class belongs to the
    /// "game" collection.
    /// </summary>
    readonly GameFixture _fixture;

    public MatchPlayTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void WholeMatchAgainstTheBot_EndsFinished_WithAResultWhoseScoreIsTheGoalsOfItsMoves()
    {
        // With the match tutorial marked as had, the category flow makes a regular match rather
        // than the tutorial match; the old value is put back in finally.
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            MatchDriver.StartBotMatch(_fixture, false);
            // Both conditions must hold: the post-match page is current and a result has been set.
            // The assertion fails if 600 seconds pass first.
            Assert.True(MatchDriver.PlayUntil(_fixture, () => PageController.Instance.currentPage is PostMatchPAgeManager && MatchManager.CurrentMatchResult != null, 600f));

            var match = MatchManager.CurrentMatch;
            var result = MatchManager.CurrentMatchResult;
            Assert.Equal(ClientState.Finished, MatchManager.MyClientState);
            // A finished match holds exactly MOVES_PER_MATCH moves.
            Assert.Equal(GameConstants.MOVES_PER_MATCH, match.Moves.Count);
            // A goal: a shot whose question the shooter won, not blocked by the other side.
            Func<Guid, int> goals = side => match.Moves.Count(m => m.UserId == side && m.MoveType == MoveType.Shot && m.CorrectUserId == side
                && !match.Lifelines.Any(l => l.UserId != side && l.UsedOnQuestion == m.QuestionId && l.LifelineId == GameConstants.LIFELINE_BLOCK_ID));
            // For example, a home shot whose question home won counts for HomeScore unless the
            // away side used a Block lifeline on that question; a Block used by home itself does
            // not cancel it.
            Assert.Equal(goals(match.HomeId), result.HomeScore);
            Assert.Equal(goals(match.AwayId), result.AwayScore);
            // The server-side store must hold the same number of moves, so every move reached the
            // server. The store is read under its lock.
            lock (Store) Assert.Equal(GameConstants.MOVES_PER_MATCH, Store.Matches[match.Id].Moves.Count);
            // The score label joins the two scores with " - ", so 2 and 1 show as "2 - 1".
            Assert.Equal(result.HomeScore + " - " + result.AwayScore, Active<PostMatchPAgeManager>().Score.text);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            // The match is already over here, so returning home is enough.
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
            Engine.Run(() => Active<MatchTimerBarUI>().OnLongTab());
            // The long press first opens the confirmation dialog, seen by its option header being
            // active.
            Assert.True(NotificationManager.Instance.OptionHeader.gameObject.activeInHierarchy);
            Engine.Run(() => NotificationManager.Instance.OptionYes());
            Assert.True(_fixture.Host.RunUntil(() => PageController.Instance.currentPage is PostMatchPAgeManager && MatchManager.CurrentMatchResult != null, 30f));

            Assert.Equal(ClientState.Forfeited, MatchManager.MyClientState);
            Assert.Equal(UserManager.MyUserId, match.ForfeitedBy);
            Assert.Equal(UserManager.MyUserId, MatchManager.CurrentMatchResult.ForfeitedBy);
            // The user is the home side, so a forfeit by the user makes the away bot the winner.
            Assert.Equal(match.AwayId, MatchManager.CurrentMatchResult.Winner);
            // The forfeit is also recorded in the server's store.
            lock (Store) Assert.Equal(UserManager.MyUserId, Store.Matches[match.Id].ForfeitedBy);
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
            // ReceivedLifeline gives the user a lifeline state; Single also asserts that the user
            // holds exactly one.
            Engine.Run(() => MatchManager.Instance.ReceivedLifeline(fiftyFifty));
            var state = MatchManager.CurrentMatch.Lifelines.Single(x => x.UserId == UserManager.MyUserId);

            // The next question shows it as a button, usable until the user answers.
            LifelineButtonUI button = null;
            // The button is captured inside the predicate so it can be used after the wait. The
            // wait also needs the answer buttons, meaning a question is showing.
            Assert.True(MatchDriver.PlayUntil(_fixture, () => (button = Active<LifelineButtonUI>()) != null && Active<StandardQuestionButtons>() != null, 60f));
            Assert.Same(state, button.lifelineState);
            Assert.True(LifelineHelper.IsLifelineUsable(UserManager.MyUserId, MatchManager.OppUserId, state));
            var used = 0;
            // Counts LifelineUsed events. The handler is removed in finally so later tests do not
            // feed this counter.
            Action<LifelineState> count = x => used++;
            MatchManager.LifelineUsed += count;
            try
            {
                Engine.Run(() => button.button.onClick.Invoke());
                // A second click on the same button must not use the lifeline again, as the count
                // of 1 below shows.
                Engine.Run(() => button.button.onClick.Invoke());
            }
            finally
            {
                MatchManager.LifelineUsed -= count;
            }
            Assert.Equal(1, used);
            // The lifeline is tied to the question of the move now waiting to be submitted.
            Assert.Equal(MatchManager.Instance.MoveToBeSubmitted.QuestionId, state.UsedOnQuestion);
            Assert.False(LifelineHelper.IsLifelineUsable(UserManager.MyUserId, MatchManager.OppUserId, state));
            // Fifty-fifty leaves the right answer and one wrong one.
            var buttons = Active<StandardQuestionButtons>();
            // Of the answer buttons, exactly two remain active after fifty-fifty.
            Assert.Equal(2, buttons.ButtonObjects.Count(x => x.gameObject.activeSelf));
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            // The match is still running, so the user gives up to end it.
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
            // The clock hidden and shown again while it catches up after each move.
            var clock = Active<MatchTimerBarUI>();
            // Set whenever a move or goal animation finishes. The wait below reacts to it once per
            // animation and then clears it.
            var moved = false;
            Action onMoved = () => moved = true;
            BallController.DoneAnimatingMove += onMoved;
            BallController.DoneAnimatingGoal += onMoved;
            try
            {
                // Waits until at least one move has been made and it is the user's Moving turn
                // with nothing pending, that is, a possession has begun but has not been played.
                Assert.True(MatchDriver.PlayUntil(_fixture, () =>
                {
                    if (moved) Engine.Run(() =>
                    {
                        moved = false;
                        clock.gameObject.SetActive(false);
                        clock.gameObject.SetActive(true);
                    });
                    return MatchManager.CurrentMatch.Moves.Count > 0 && MatchManager.IsMyTurn && MatchManager.MyClientState == ClientState.Moving && MatchManager.Instance.MoveToBeSubmitted == null;
                }, 120f, false));
            }
            finally
            {
                // Unsubscribes so the flag is no longer set outside this wait.
                BallController.DoneAnimatingMove -= onMoved;
                BallController.DoneAnimatingGoal -= onMoved;
            }
            var holder = MatchManager.CurrentMatch.State.InPossession;
            var start = Time.time;
            // The minute text is kept so the test can show the clock moved while the possession
            // ran down.
            var minute = clock.TimeText.text;

            // The user does not aim: when the possession time is up the ball is fumbled; the clock
            // ran meanwhile.
            Assert.True(_fixture.Host.RunUntil(() => MatchManager.Instance.MoveToBeSubmitted != null, 20f));
            Assert.NotEqual(minute, clock.TimeText.text);
            var move = MatchManager.Instance.MoveToBeSubmitted;
            // The automatic move comes no sooner than PossessionTimeMax seconds after the
            // possession began.
            Assert.True(Time.time - start >= MatchView.PossessionTimeMax);
            Assert.Equal(UserManager.MyUserId, move.UserId);
            Assert.Equal(holder, move.SourcePlayerId);
            // A fumble is a pass from the holder with no target player and failure precision.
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

    [Fact]
    public void BotAnsweringWrong_GivesAnotherWrongAnswerThanTheUser()
    {
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        // Both statistics keys are per category, built by appending the category id.
        string answeredKey = "questionsAnswered" + MatchDriver.PremierLeague, correctKey = "questionsCorrect" + MatchDriver.PremierLeague;
        // The stored values are read first and written back in finally.
        int answered = StorageManager.Load<int>(answeredKey), correct = StorageManager.Load<int>(correctKey);
        // A user who has got no question of the category right: the bot answers wrong too, and
        // after the user (the game's debug option).
        StorageManager.Save(answeredKey, 1);
        // One question answered and none right.
        StorageManager.Save(correctKey, 0);
        MatchTesting.Instance.DoAnswerAfterSeconds = true;
        MatchTesting.Instance.AnswerAfterSeconds = 4;
        try
        {
            MatchDriver.StartBotMatch(_fixture, false);
            // right: false makes the driver answer wrong. Two moves are enough for one move by
            // each side.
            Assert.True(MatchDriver.PlayUntil(_fixture, () => MatchManager.CurrentMatch.Moves.Count >= 2, 120f, right: false));
            foreach (var move in MatchManager.CurrentMatch.Moves)
            {
                var mine = move.UserId == UserManager.MyUserId;
                // Answer belongs to the mover and OpponentAnswer to the other side, so this picks
                // the user's answer on both sides' moves. The user always chose 2 and the bot 3, a
                // different wrong choice.
                Assert.Equal(2, (mine ? move.Answer : move.OpponentAnswer).Choice);
                Assert.Equal(3, (mine ? move.OpponentAnswer : move.Answer).Choice);
            }
        }
        finally
        {
            StorageManager.Save(answeredKey, answered);
            StorageManager.Save(correctKey, correct);
            // Turns the delayed bot answering off again for later tests.
            MatchTesting.Instance.DoAnswerAfterSeconds = false;
            MatchDriver.SetTutorialHad(hadTutorial);
            MatchDriver.GiveUp(_fixture);
        }
    }

    [Fact]
    public void BotTuning_ReadsItsDecimalsAlikeOnADeviceWithADecimalComma()
    {
        var culture = CultureInfo.CurrentCulture;
        MatchBotBehaviour behaviour = null;
        // The culture is set and restored inside a single Engine.Run. The switch therefore applies
        // on the thread that builds the behaviour and does not outlast the call.
        Engine.Run(() =>
        {
            // German formatting uses a comma as its decimal separator, so a culture-dependent
            // parse of the tuning decimals would read them differently.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                behaviour = new MatchBotBehaviour();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        });
        // The seeded tuning's precision=0.8: a full roll at difficulty 4/3 aims at 0.8 itself.
        Assert.Equal(0.8f, behaviour.GetPrecision(1f, 4f / 3f), 3);
    }
}
