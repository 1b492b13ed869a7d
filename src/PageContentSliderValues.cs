using UnityEngine;

/// <summary>
/// The values every PageContentSlider shares: how header groups fade as the content scrolls, and
/// how a page's background image grows in once loaded.
/// </summary>
public class PageContentSliderValues : Singleton<PageContentSliderValues>
{
    public AnimationCurve FadeOutCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
    public AnimationCurve BackgroundSizeCurve = AnimationCurve.Linear(0f, 1.1f, 1f, 1f);
    public float BackgroundAnimTime = 0.5f;
    public float BackgroundAnimWaitTime = 0.1f;
}
