/*
 * Plays an endless loading-bar animation on two rects by driving their horizontal anchors from
 * curves. Each round sweeps the first rect through its left and right curves over about two
 * seconds, then sweeps the second rect over about half a second, and then starts again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingAnimatorIndeterminate : MonoBehaviour
{
    public AnimationCurve RightPoint;
    public AnimationCurve LeftPoint;
    public RectTransform TransformToAnimate;

    public AnimationCurve RightPointTwo;
    public AnimationCurve LeftPointTwo;
    public RectTransform TransformToAnimateTwo;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Started by pressing the M key; each press restarts the one endless loop on the rects.
        if (Input.GetKeyDown("m"))
        {
            StopAllCoroutines();
            StartCoroutine(Animate());
        }
    }

    private IEnumerator Animate()
    {
        while (true)
        {
            // Both rects go back to zero width at the left edge before each round.
            TransformToAnimate.anchorMin = new Vector2(0, 0);
            TransformToAnimate.anchorMax = new Vector2(0, 1);
            TransformToAnimateTwo.anchorMin = new Vector2(0, 0);
            TransformToAnimateTwo.anchorMax = new Vector2(0, 1);

            var time = 1f;
            while (time >= 0)
            {
                // Dividing by 2 stretches this sweep to about 2 s; the second loop multiplies by 2
                // for about 0.5 s.
                time -= Time.deltaTime / 2;

                var anchorMin = TransformToAnimate.anchorMin;
                // The curves are read at the elapsed progress 1 - time, so they run from their
                // value at 0 to their value at 1.
                anchorMin.x = LeftPoint.Evaluate(1 - time);
                TransformToAnimate.anchorMin = anchorMin;

                var anchorMax = TransformToAnimate.anchorMax;
                anchorMax.x = RightPoint.Evaluate(1 - time);
                TransformToAnimate.anchorMax = anchorMax;

                // Zero position and size make the rect fill exactly the span between its anchors.
                TransformToAnimate.anchoredPosition = Vector2.zero;
                TransformToAnimate.sizeDelta = Vector2.zero;
                yield return null;
            }

            time = 1f;
            while (time >= 0)
            {
                time -= Time.deltaTime * 2;

                var anchorMin = TransformToAnimateTwo.anchorMin;
                anchorMin.x = LeftPointTwo.Evaluate(1 - time);
                TransformToAnimateTwo.anchorMin = anchorMin;

                var anchorMax = TransformToAnimateTwo.anchorMax;
                anchorMax.x = RightPointTwo.Evaluate(1 - time);
                TransformToAnimateTwo.anchorMax = anchorMax;

                TransformToAnimateTwo.anchoredPosition = Vector2.zero;
                TransformToAnimateTwo.sizeDelta = Vector2.zero;
                yield return null;
            }
        }
    }
}
