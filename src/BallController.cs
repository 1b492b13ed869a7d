using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The ball on the court. After a move is decided it travels to where the move ended (into the
/// goal for a goal), then on to the player who starts the next possession, and reports each step.
/// </summary>
public class BallController : MonoBehaviour
{
    public static event Action DonePreMove;
    public static event Action DoneAnimatingMove;
    public static event Action DoneAnimatingGoal;

    public float MoveTime = 0.5f;
    public float PreMoveTime = 0.3f;

    public void SetPosition(Vector3 courtPosition)
    {
        transform.localPosition = courtPosition;
    }

    public void AnimateMove(Vector3 moveEnd, Vector3 nextHolder, bool goal)
    {
        StartCoroutine(CR_AnimateMove(moveEnd, nextHolder, goal));
    }

    IEnumerator CR_AnimateMove(Vector3 moveEnd, Vector3 nextHolder, bool goal)
    {
        yield return Travel(moveEnd, MoveTime);
        if (goal)
        {
            if (DoneAnimatingGoal != null) DoneAnimatingGoal();
        }
        else if (DoneAnimatingMove != null)
        {
            DoneAnimatingMove();
        }

        yield return Travel(nextHolder, PreMoveTime);
        if (DonePreMove != null) DonePreMove();
    }

    IEnumerator Travel(Vector3 to, float time)
    {
        Vector3 from = transform.localPosition;
        float timer = 0;
        while (timer < time)
        {
            timer += MatchTime.deltaTime;
            transform.localPosition = Vector3.Lerp(from, to, timer / time);
            yield return null;
        }
    }
}
