using Think.Data.Models;
using UnityEngine;

/// <summary>
/// Settles a possession that ran out of time: the player in possession fumbles the ball, kept only
/// by winning the move's question, and the failed aim delays this user's answer.
/// </summary>
public class MatchMoveEval : MonoBehaviour
{
    public void CreateFumbleMove()
    {
        MatchManager.Instance.CreateMove(null, (float)PrecisionType.Failure, MatchTimerBarUI.GetCurrentMinute(), true);
    }
}
