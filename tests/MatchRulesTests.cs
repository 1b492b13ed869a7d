/*
 * Tests the Match model's rules and StatisticsFraction.IncrementStats directly, with no game
 * fixture. Each match is built from two made-up users with ten-position squads and twelve
 * questions. Moves come from CreateMove, with their type, target and both answers filled in, and
 * are then submitted. Possession, goals, Block lifelines, minutes, the end of the match and the
 * counters are read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using Xunit;

/// <summary>
/// The match rules of the Match model (issue 2): possession after a pass and a shot, goals and the
/// Block lifeline, minutes played and the end of a match; and the statistics a match adds.
/// </summary>
public class MatchRulesTests
{
    /// <summary>
    /// The same two ids are used by every match built here, so Home and Away name the home and away
    /// sides throughout.
    /// </summary>
    static readonly Guid Home = Guid.NewGuid(), Away = Guid.NewGuid();

    static User MakeUser(Guid id)
    {
        // One player for each of ten positions, so lookups by position find exactly one player.
        var positions = new[] { Position.Goalkeeper, Position.LeftBack, Position.CentreBack, Position.RightBack, Position.LeftMidfielder,
            Position.CentralMidfielder, Position.RightMidfielder, Position.LeftForward, Position.CentreForward, Position.RightForward };
        return new User
        {
            Id = id,
            TeamName = "Team " + id,
            Squad = positions.Select(p => new Player { Id = Guid.NewGuid(), UserId = id, Position = p }).ToList(),
        };
    }

    static Match NewMatch()
    {
        // Twelve questions; twelve moves use them all and end the match.
        var questions = Enumerable.Range(0, 12).Select(i => new Question { Id = Guid.NewGuid() }).ToList();
        return new Match(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), MakeUser(Home), MakeUser(Away), questions, true, new List<Guid>(), new List<Guid>());
    }

    /// <summary>A move by the home side from its striker, with both sides' answers.</summary>
    static Move HomeMove(Match match, MoveType type, bool homeRight, bool awayRight, Guid? target = null)
    {
        // Every home move starts from the home centre forward.
        var from = match.HomePlayers.First(p => p.Position == Position.CentreForward);
        var move = match.CreateMove(Home, from.Id, 0.5);
        move.MoveType = type;
        move.TargetPlayerId = target;
        // Choice 1 counts as right and choices 2 and 3 as wrong. Home's 2000 is faster than away's
        // 3000, so when both are right home wins the question unless a test changes the times.
        move.Answer = new Answer(Home, move.Id, move.QuestionId, 2000, homeRight ? 1 : 2);
        move.OpponentAnswer = new Answer(Away, move.Id, move.QuestionId, 3000, awayRight ? 1 : 3);
        return move;
    }

    /// <summary>
    /// Single also asserts that the away side has exactly one goalkeeper.
    /// </summary>
    static Player AwayKeeper(Match match) { return match.AwayPlayers.Single(p => p.Position == Position.Goalkeeper); }

    [Fact]
    public void PassWithoutFinalPlayerGoesToTheOtherSidesKeeper_AndAGivenFinalPlayerKeepsIt()
    {
        var match = NewMatch();
        // A right home pass with no final player set.
        var pass = HomeMove(match, MoveType.Pass, true, false);
        match.SubmitMove(pass);
        Assert.Equal(AwayKeeper(match).Id, match.InPossession.Id);
        Assert.Equal(AwayKeeper(match).Id, pass.FinalPlayerId);

        var mid = match.HomePlayers.First(p => p.Position == Position.CentralMidfielder);
        var second = HomeMove(match, MoveType.Pass, true, false);
        // With the final player set, possession stays with that player.
        second.FinalPlayerId = mid.Id;
        match.SubmitMove(second);
        Assert.Equal(mid.Id, match.InPossession.Id);
    }

    [Fact]
    public void ShotAnsweredRightIsAGoal_AnsweredWrongGivesTheBallToTheOpponent()
    {
        var match = NewMatch();
        var keeper = AwayKeeper(match);
        // A right shot on the keeper is a goal, and the ball then goes to the keeper scored on.
        match.SubmitMove(HomeMove(match, MoveType.Shot, true, false, keeper.Id));
        Assert.Equal(1, match.HomeGoals);
        Assert.Equal(keeper.Id, match.InPossession.Id);

        // A wrong shot adds no goal.
        match.SubmitMove(HomeMove(match, MoveType.Shot, false, true, keeper.Id));
        Assert.Equal(1, match.HomeGoals);
        // A missed shot on the keeper goes to one of the opponent's strikers.
        Assert.Equal(Away, match.InPossession.UserId);
        Assert.Equal(PlayerType.Striker, match.InPossession.Type);

        // Both right: the faster answer wins the question.
        var both = HomeMove(match, MoveType.Shot, true, true, keeper.Id);
        // Away's 1000 beats home's 2000, so away wins the question and the shot is no goal.
        both.OpponentAnswer.TimeUsed = 1000;
        match.SubmitMove(both);
        Assert.Equal(1, match.HomeGoals);
        Assert.False(match.IsMoveGoal(both.Id));
    }

    [Fact]
    public void BlockLifelineOnTheQuestionCancelsTheGoal()
    {
        var match = NewMatch();
        var shot = HomeMove(match, MoveType.Shot, true, false, AwayKeeper(match).Id);
        // Away, the side shot on, uses Block on the shot's own question.
        match.Lifelines.Add(new LifelineState(GameConstants.LIFELINE_BLOCK_ID, match.Id, Away, shot.QuestionId, DateTime.UtcNow, 1f));
        match.SubmitMove(shot);
        Assert.Equal(0, match.HomeGoals);
        Assert.False(match.IsMoveHomeGoal(shot.Id));

        // A block used by the shooter's own side does not count against the shot.
        var next = HomeMove(match, MoveType.Shot, true, false, AwayKeeper(match).Id);
        // This time home uses the Block, and the goal stands.
        match.Lifelines.Add(new LifelineState(GameConstants.LIFELINE_BLOCK_ID, match.Id, Home, next.QuestionId, DateTime.UtcNow, 1f));
        match.SubmitMove(next);
        Assert.Equal(1, match.HomeGoals);
    }

    [Fact]
    public void MinutesRunWithTheMovesAndTheMatchEndsAtTheLastQuestionOrAForfeit()
    {
        var match = NewMatch();
        Assert.Equal(0, match.MinutesPlayed);
        for (var i = 0; i < 6; i++) match.SubmitMove(HomeMove(match, MoveType.Pass, false, false));
        // Six moves give 48 minutes, 8 per move; twelve moves give 96.
        Assert.Equal(48, match.MinutesPlayed);
        Assert.False(match.IsFinished);

        // A second move on an answered question is dropped.
        var repeat = HomeMove(match, MoveType.Pass, false, false);
        // Points the move at the first, already answered question.
        repeat.QuestionId = match.Questions[0].Id;
        match.SubmitMove(repeat);
        // The dropped move leaves the count at six.
        Assert.Equal(6, match.Moves.Count);

        for (var i = 0; i < 6; i++) match.SubmitMove(HomeMove(match, MoveType.Pass, false, false));
        Assert.Equal(96, match.MinutesPlayed);
        Assert.True(match.IsFinished);

        var forfeited = NewMatch();
        // A forfeit ends the match at once, with no move played.
        forfeited.ForfeitedBy = Away;
        Assert.True(forfeited.IsFinished);
    }

    /// <summary>
    /// Home's goals are scored first, then away's, each as a right shot on the other keeper. The
    /// forfeiter is set last, so goals still count for the forfeit counters.
    /// </summary>
    static Match Played(int homeGoals, int awayGoals, Guid? forfeitedBy = null)
    {
        var match = NewMatch();
        for (var i = 0; i < homeGoals; i++) match.SubmitMove(HomeMove(match, MoveType.Shot, true, false, AwayKeeper(match).Id));
        for (var i = 0; i < awayGoals; i++)
        {
            var from = match.AwayPlayers.First(p => p.Position == Position.CentreForward);
            var shot = match.CreateMove(Away, from.Id, 0.5);
            shot.MoveType = MoveType.Shot;
            shot.TargetPlayerId = match.HomePlayers.First(p => p.Position == Position.Goalkeeper).Id;
            // Away answers right with 1 and home wrong with 2, so each away shot is a goal.
            shot.Answer = new Answer(Away, shot.Id, shot.QuestionId, 2000, 1);
            shot.OpponentAnswer = new Answer(Home, shot.Id, shot.QuestionId, 3000, 2);
            match.SubmitMove(shot);
        }
        match.ForfeitedBy = forfeitedBy;
        return match;
    }

    [Fact]
    public void IncrementStatsCountsWinDrawLossAndForfeitsOnTheUsersSide()
    {
        var home = new StatisticsFraction { UserId = Home };
        var away = new StatisticsFraction { UserId = Away };
        // A 2-1 home win, a 1-1 draw and a 0-1 home loss.
        foreach (var match in new[] { Played(2, 1), Played(1, 1), Played(0, 1) })
        {
            home.IncrementStats(match);
            away.IncrementStats(match);
        }
        Assert.Equal(new[] { 1, 1, 1 }, new[] { home.WinsHome, home.DrawsHome, home.LossesHome });
        // Goals scored are 2 + 1 + 0 = 3, and against 1 + 1 + 1 = 3.
        Assert.Equal(new[] { 3, 3 }, new[] { home.GoalsScoredHome, home.GoalsAgainstHome });
        Assert.Equal(new[] { 1, 1, 1 }, new[] { away.WinsAway, away.DrawsAway, away.LossesAway });
        // The home user gains no away counters and the away user no home counters.
        Assert.Equal(0, home.WinsAway + home.LossesAway + away.WinsHome);

        // A forfeit counts only in the forfeit counters: a loss for the one who gave up.
        var forfeit = Played(1, 0, Home);
        home.IncrementStats(forfeit);
        away.IncrementStats(forfeit);
        Assert.Equal(1, home.ForfeitLossesHome);
        Assert.Equal(1, away.ForfeitWinsAway);
        // The home side's one goal counts in the forfeit goal counter.
        Assert.Equal(1, home.ForfeitGoalsScoredHome);
        // The totals stay at 1, 1, 1, so the forfeit adds no win, draw or loss.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { home.WinsTotal, home.DrawsTotal, home.LossesTotal });
    }
}
