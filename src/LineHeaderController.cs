/*
 * Places the line's head marker at target points on the ground plane and switches its animator
 * between targeting states. The head moves only when SetTargetPosition is called, one step per
 * call. Toward a target in sight, or one just lost from sight, it moves at PositionLerpSpeed per
 * unit of MatchTime; otherwise it jumps straight to the target. Reset hides the head and clears
 * the target.
 */
using UnityEngine;

public class LineHeaderController : Singleton<LineHeaderController>
{
    public Transform LineHead;
    public Vector3 CurrentHeadPosition { get { return LineHead.transform.position; } }

    public Animator LineHeadAnimator;

    public float PositionLerpSpeed = 1f;
    private Vector3 lerpPosition;
    private Vector3 lastLerpPosition;
    private bool targetIsInSight = false;
    public bool TargetIsInSight { get { return targetIsInSight; } }
    private bool goingAwayFromSight = false;
    public bool GoingAwayFromSight { get { return goingAwayFromSight; } }
    private bool isLerping = false;
    private bool isTargetting = false;

    public void SetTargetPosition(Vector3 _lerpPos, bool _targetInSight)
    {
        if(!LineHead.gameObject.activeSelf) LineHead.gameObject.SetActive(true);

        lerpPosition = _lerpPos;
        // Height is pinned to 1, so once a target is set, lerpPosition is never the zero vector.
        lerpPosition.y = 1f;

        if (targetIsInSight && !_targetInSight)
        {
            goingAwayFromSight = true;
        }

        targetIsInSight = _targetInSight;
        isLerping = true;

        UpdatePosition();
    }

    public void SetHeadTargetting(bool _isTargetting)
    {
        if(isTargetting != _isTargetting)
        {
            isTargetting = _isTargetting;
            LineHeadAnimator.SetBool("TargetInSight", isTargetting);
        }
    }

    public void Reset()
    {
        if (LineHead.gameObject.activeSelf) LineHead.gameObject.SetActive(false);

        lerpPosition = Vector3.zero;
        lastLerpPosition = Vector3.zero;
        targetIsInSight = false;
        isLerping = false;
    }


    private void UpdatePosition()
    {
        if (isLerping)
        {
            // lastLerpPosition is zero only before the first target after Reset, so the head snaps
            // there instead of sliding from its old spot.
            if(lastLerpPosition == Vector3.zero)
            {
                LineHead.position = lerpPosition;
            }

            if (LineHead.position == lerpPosition && targetIsInSight)
            {
                //do nothing
            }
            else if (goingAwayFromSight == true && LineHead.position == lerpPosition)
            {
                goingAwayFromSight = false;
            }
            else
            {
                LineHead.position = Vector3.MoveTowards(LineHead.position,
                                                        lerpPosition,
                                                        (targetIsInSight || goingAwayFromSight) ? MatchTime.deltaTime * PositionLerpSpeed : float.MaxValue);
            }

            lastLerpPosition = lerpPosition;
        }
    }
}
