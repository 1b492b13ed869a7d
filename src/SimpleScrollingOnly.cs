using UnityEngine;

/// <summary>
/// Scrolls a content already laid out under a page's header. At zero the content starts
/// topDistance below the top (header open, nothing scrolled); at the start it reaches the top.
/// </summary>
public class SimpleScrollingOnly : MonoBehaviour
{
    public RectTransform content;

    protected int _topDistance;

    public void Init(bool startAtZero, int topDistance)
    {
        _topDistance = topDistance;
        if (startAtZero)
            RollToZeroNow();
    }

    public void RollToZeroNow()
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, -_topDistance);
    }

    public void RollToStartNow()
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, 0f);
    }
}
