/*
 * Fills nine post-match statistic rows from one match's move list. Each row gets a home value and
 * an away value. Show counts Moves per side by UserId and MoveType, turns pass and shot counts
 * into percentages, finds each side's quickest answer minus that question's maximum delay, and
 * tallies answer choices. Each result is written to a fixed StatObjects index from 0 to 8, so that
 * list needs at least nine entries in this order.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

public class PostMatchPageStatistics : MonoBehaviour
{
    /// <summary>
    /// Rows are addressed by position only, so the inspector order decides which label lands in
    /// which row.
    /// </summary>
    public List<StatUI> StatObjects;

    public void Show(Match match)
    {
        // A null match is reported to ErrorManager and every row is left as it was.
        if (match == null)
        {
            Singleton<ErrorManager>.Instance.SubmitSimpleError("PostMatchPageStatistics Show(): match == null");
            return;
        }


        int totalShotCount = match.Moves.Count(x => x.UserId == match.HomeId && x.MoveType == MoveType.Shot);
        int awayTotalShotCount = match.Moves.Count(x => x.UserId == match.AwayId && x.MoveType == MoveType.Shot);

        int homeTotalPassCount = match.Moves.Count(x => x.UserId == match.HomeId && x.MoveType == MoveType.Pass);
        int awayTotalPassCount = match.Moves.Count(x => x.UserId == match.AwayId && x.MoveType == MoveType.Pass);

        // A pass counts as successful when TargetPlayerId and FinalPlayerId are both empty, or
        // both set and equal: target 7 with final 7 counts, but target 7 with final 9 or with no
        // final does not.
        int homeSuccessfulPasseCount = match.Moves.Count(x => x.UserId == match.HomeId && x.MoveType == MoveType.Pass
            && x.TargetPlayerId.HasValue == x.FinalPlayerId.HasValue && (!x.TargetPlayerId.HasValue || x.TargetPlayerId.Value == x.FinalPlayerId.Value));
        int awaySuccessfulPasseCount = match.Moves.Count(x => x.UserId == match.AwayId && x.MoveType == MoveType.Pass
            && x.TargetPlayerId.HasValue == x.FinalPlayerId.HasValue && (!x.TargetPlayerId.HasValue || x.TargetPlayerId.Value == x.FinalPlayerId.Value));

        // Conversion is the share of a side's shots whose CorrectUserId is the shooter, so 3 such
        // shots out of 4 gives 0.75, which becomes 75 at the last row. A side with no shots keeps
        // 0 and never divides by zero.
        float homeGoalPercent = 0f;
        if(totalShotCount > 0)
            homeGoalPercent = (float)(match.Moves.Count(x => x.UserId == match.HomeId && x.MoveType == MoveType.Shot && x.CorrectUserId.HasValue && x.CorrectUserId.Value == match.HomeId)) / totalShotCount;
        float awayGoalPercent = 0f;
        if(awayTotalShotCount > 0)
            awayGoalPercent = (float)(match.Moves.Count(x => x.UserId == match.AwayId && x.MoveType == MoveType.Shot && x.CorrectUserId.HasValue && x.CorrectUserId.Value == match.AwayId)) / awayTotalShotCount;

        // Each count takes one side's shots for which AnsweredRight holds for the other side. The
        // away shooter's count is passed first, so the first value reflects the home side
        // answering against away shots.
        int awaySavedShots = match.Moves.Count(x => x.UserId == match.AwayId && x.MoveType == MoveType.Shot && x.AnsweredRight(match.HomeId));
        int homeSavedShots = match.Moves.Count(x => x.UserId == match.HomeId && x.MoveType == MoveType.Shot && x.AnsweredRight(match.AwayId));
        StatObjects[0].SetStatInt("PAGE_POSTMATCH_SAVES", awaySavedShots, homeSavedShots);

        // Same pairing as the row above, applied to passes instead of shots.
        int awaySlideTackles = match.Moves.Count(x => x.UserId == match.AwayId && x.MoveType == MoveType.Pass && x.AnsweredRight(match.HomeId));
        int homeSlideTackles = match.Moves.Count(x => x.UserId == match.HomeId && x.MoveType == MoveType.Pass && x.AnsweredRight(match.AwayId));
        StatObjects[1].SetStatInt("PAGE_POSTMATCH_TACKLES", awaySlideTackles, homeSlideTackles);

        StatObjects[2].SetStatInt("PAGE_POSTMATCH_SUCCESSFUL_PASSES", homeSuccessfulPasseCount, awaySuccessfulPasseCount);

        // Accuracy is successful passes over total passes times 100, so 6 of 8 gives 75. A side
        // with no passes shows 0.
        StatObjects[3].SetStatPercentage("__PASSING_ACCURACY", homeTotalPassCount > 0 ? (100f * homeSuccessfulPasseCount) / homeTotalPassCount : 0, awayTotalPassCount > 0 ? (100f * awaySuccessfulPasseCount) / awayTotalPassCount : 0);

        StatObjects[4].SetStatInt("PAGE_POSTMATCH_SHOTS_ON_GOAL", totalShotCount, awayTotalShotCount);

        // MaxValue means no answer has been seen yet, and the question ids stay empty until a
        // quicker answer replaces them.
        float fastestAnswerHome = float.MaxValue;
        float fastestAnswerAway = float.MaxValue;
        Guid homeQuestionId = Guid.Empty;
        Guid awayQuestionId = Guid.Empty;
        foreach (var move in match.Moves)
        {
            // On a home move, Answer belongs to the home user and OpponentAnswer to the away user.
            // Away moves swap the two, so both branches feed the same two minimums. Moves by
            // neither user are skipped.
            if (move.UserId == match.HomeId)
            {
                if (move.Answer != null && move.Answer.TimeUsed < fastestAnswerHome)
                {
                    fastestAnswerHome = move.Answer.TimeUsed;
                    homeQuestionId = move.QuestionId;
                }

                if (move.OpponentAnswer != null && move.OpponentAnswer.TimeUsed < fastestAnswerAway)
                {
                    fastestAnswerAway = move.OpponentAnswer.TimeUsed;
                    awayQuestionId = move.QuestionId;
                }
            }
            else if (move.UserId == match.AwayId)
            {
                if (move.Answer != null && move.Answer.TimeUsed < fastestAnswerAway)
                {
                    fastestAnswerAway = move.Answer.TimeUsed;
                    awayQuestionId = move.QuestionId;
                }

                if (move.OpponentAnswer != null && move.OpponentAnswer.TimeUsed < fastestAnswerHome)
                {
                    fastestAnswerHome = move.OpponentAnswer.TimeUsed;
                    homeQuestionId = move.QuestionId;
                }
            }
        }
        // The winning time is reduced by the maximum delay RuleManager gives for that question, so
        // 4200 used with a 1500 delay leaves 2700.
        if (homeQuestionId != Guid.Empty && fastestAnswerHome != float.MaxValue)
        {
            var question = match.Questions.Find(x => x.Id == homeQuestionId);
            fastestAnswerHome -= Singleton<RuleManager>.Instance.GetMaxDelayForQuestion(question);
        }

        if (awayQuestionId != Guid.Empty && fastestAnswerAway != float.MaxValue)
        {
            var question = match.Questions.Find(x => x.Id == awayQuestionId);
            fastestAnswerAway -= Singleton<RuleManager>.Instance.GetMaxDelayForQuestion(question);
        }
        // Times are divided by 1000, so 2700 shows as 2.7 seconds. A side with no answer passes
        // float.MaxValue through undivided.
        StatObjects[5].SetStatSeconds("PAGE_POSTMATCH_FASTEST_ANSWER", fastestAnswerHome == float.MaxValue ? fastestAnswerHome : fastestAnswerHome / 1000, fastestAnswerAway == float.MaxValue ? fastestAnswerAway : fastestAnswerAway / 1000);

        // Choice 1 counts as correct. A missing answer yields a null choice, which compares false
        // and is not counted. Every move not made by the named side contributes its
        // OpponentAnswer.
        int correctAnswersHome = match.Moves.Count(x => (x.UserId == match.HomeId ? x.Answer : x.OpponentAnswer)?.Choice == 1);
        int correctAnswersAway = match.Moves.Count(x => (x.UserId == match.AwayId ? x.Answer : x.OpponentAnswer)?.Choice == 1);
        StatObjects[6].SetStatInt("PAGE_POSTMATCH_CORRECT_ANSWERS", correctAnswersHome, correctAnswersAway);

        // Choices 2 to 4 count as wrong, so any other value, such as 0 or 5, lands in neither
        // tally.
        int wrongAnswersHome = match.Moves.Count(x => (x.UserId == match.HomeId ? x.Answer : x.OpponentAnswer)?.Choice > 1 && (x.UserId == match.HomeId ? x.Answer : x.OpponentAnswer)?.Choice < 5);
        int wrongAnswersAway = match.Moves.Count(x => (x.UserId == match.AwayId ? x.Answer : x.OpponentAnswer)?.Choice > 1 && (x.UserId == match.AwayId ? x.Answer : x.OpponentAnswer)?.Choice < 5);
        StatObjects[7].SetStatInt("PAGE_POSTMATCH_WRONG_ANSWERS", wrongAnswersHome, wrongAnswersAway);

        // Conversion was kept as a fraction, so it is scaled here: 0.75 becomes 75.
        StatObjects[8].SetStatPercentage("__CONVERSION_RATE", homeGoalPercent * 100, awayGoalPercent * 100);
    }
}
