using System;
using System.Linq;
using Think.Data.Models;

/// <summary>
/// The lifeline rules of a match: who may win one after a question, whether a player gets one, and
/// when a held lifeline can be used on the question in play.
/// </summary>
public class LifelineHelper
{
    /// <summary>
    /// The winner of the move's question has the chance of a lifeline; nobody after the last move.
    /// </summary>
    public static Guid NewLifelineReceiver(Move latestMove, int movesCount)
    {
        if (latestMove == null || movesCount >= GameConstants.MOVES_PER_MATCH || latestMove.CorrectUserId == null)
        {
            return Guid.Empty;
        }
        return latestMove.CorrectUserId.Value;
    }

    /// <summary>
    /// A player holding fewer than LIFELINE_MAX_PER_PLAYER unused lifelines gets one at the rule's
    /// chance.
    /// </summary>
    public static bool GetNewLifeline(Guid userId)
    {
        int held = MatchManager.CurrentMatch.Lifelines.Count(x => x.UserId == userId && !x.IsUsed);
        return held < GameConstants.LIFELINE_MAX_PER_PLAYER && UnityEngine.Random.value < Singleton<RuleManager>.Instance.PercentageNewLifeline;
    }

    /// <summary>
    /// Whether this user can use the lifeline now, by what the question overlay knows of the answers.
    /// </summary>
    public static bool IsLifelineUsable(Guid userId, Guid opponentId, LifelineState state)
    {
        return IsLifelineUsable(userId, opponentId, state, QuestionOverlay._haveAnswered, QuestionOverlay._opponentHasAnswered);
    }

    /// <summary>
    /// A lifeline is used once, by its holder, on the question in play before the holder answers.
    /// One aimed at the opponent's answering is void once the opponent has answered; the block only
    /// stops the opponent's shot.
    /// </summary>
    public static bool IsLifelineUsable(Guid userId, Guid opponentId, LifelineState state, bool userHasAnswered, bool opponentHasAnswered)
    {
        Move move = MatchManager.Instance.MoveToBeSubmitted;
        if (state.UserId != userId || state.IsUsed || move == null || userHasAnswered)
        {
            return false;
        }
        if (state.LifelineId == GameConstants.LIFELINE_BLOCK_ID)
        {
            return move.UserId == opponentId && move.MoveType == MoveType.Shot;
        }
        if (state.LifelineId == GameConstants.LIFELINE_TACKLE_ID || state.LifelineId == GameConstants.LIFELINE_HARD_HIT_ID || state.LifelineId == GameConstants.LIFELINE_MIRROR_ID)
        {
            return !opponentHasAnswered;
        }
        return true;
    }
}
