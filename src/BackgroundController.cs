using UnityEngine;

/// <summary>
/// The screen's background: moves up while a question is asked in a match, and shows the header
/// gradient over the match.
/// </summary>
public class BackgroundController : Singleton<BackgroundController>
{
    public RectTransform Background;
    public float UpOffset = 300f;
    public GameObject HeaderGradient;

    public void GoUp(bool up)
    {
        Background.anchoredPosition = new Vector2(Background.anchoredPosition.x, up ? UpOffset : 0f);
    }

    public void SetHeaderGradient(bool show)
    {
        HeaderGradient.SetActive(show);
    }
}
