/*
 * Shows a shrinking vertical timer bar for a mini game and fades its content. Callers push the
 * remaining time as a 0..1 fraction through UpdateTime. It resizes both bars to that share of this
 * object's height and blends them to warning colours below 0.15. It also fades the content out
 * when the fraction reaches zero. EnableTimer and DisableTimer reset the bars and run a fade that
 * also activates or deactivates Content. Each kind of fade is kept in its own field, so a new fade
 * stops the running one first.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

public class MiniGameBackgroundTimer : MonoBehaviour
{
    public GameObject Content;
    public CanvasGroup ContentCG;

    public RectTransform Background;
    public RectTransform TimerRight;

    public Image BackgroundImg;
    public Image TimerRightImg;

    private RectTransform thisRT;

    private Color cBackgroundStd;
    private Color cBackgroundEnd;

    private Color cTimerStd;
    private Color cTimerEnd;

    private IEnumerator fadecontent;
    private IEnumerator fadecolor;

    /// <summary>
    /// Starts at float.MinValue so the first UpdateTime(0) counts as a change and starts the fade
    /// out in CheckAlpha.
    /// </summary>
    private float normalizedTimeLeft_last = float.MinValue;
    /// <summary>
    /// The warning colours begin below this fraction. Exactly 0.15 switches neither way because
    /// both tests are strict.
    /// </summary>
    private float minColorBound = 0.15f;

    /// <summary>
    /// Tracks which colour set is showing, so each crossing of the bound acts once rather than
    /// every frame.
    /// </summary>
    private bool isStdColorUsed = true;

    private float fadeTimerMax = 0.35f;
    private float fadeTimerMax_color = 0.25f;

    /// <summary>
    /// Must run before UpdateTime, which uses thisRT and the two images fetched here. The images
    /// set in the inspector are replaced by the components found on Background and TimerRight.
    /// </summary>
    private void Awake()
    {
        thisRT = GetComponent<RectTransform>();
        BackgroundImg = Background.GetComponent<Image>();
        TimerRightImg = TimerRight.GetComponent<Image>();

        cBackgroundStd = ColorManager.ParseHex("FFFFFF10");
        cBackgroundEnd = ColorManager.ParseHex("C4656520");

        cTimerStd = ColorManager.ParseHex("FFFFFFFF");
        cTimerEnd = ColorManager.ParseHex("C46565FF");
    }

    public void UpdateTime(float normalizedTimeLeft)
    {
        // Both bars take the fraction of this object's height; 0.5 of a 400-unit rect gives 200.
        Background.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisRT.rect.height * normalizedTimeLeft);
        TimerRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, thisRT.rect.height * normalizedTimeLeft);

        CheckColoring(normalizedTimeLeft);
        CheckAlpha(normalizedTimeLeft);

        normalizedTimeLeft_last = normalizedTimeLeft;
    }

    private void CheckColoring(float normalizedTimeLeft)
    {
        // Dropping below the bound blends to the end colours over 0.25 s. Rising back above snaps
        // to the standard colours and stops any blend still running.
        if (normalizedTimeLeft < minColorBound && isStdColorUsed)
        {
            isStdColorUsed = !isStdColorUsed;

            //start color blend
            if (fadecolor != null) { StopCoroutine(fadecolor); }
            fadecolor = FadeColor(true);
            StartCoroutine(fadecolor);
        }
        else if (normalizedTimeLeft > minColorBound && !isStdColorUsed)
        {
            isStdColorUsed = !isStdColorUsed;

            BackgroundImg.color = cBackgroundStd;
            TimerRightImg.color = cTimerStd;

            if (fadecolor != null) { StopCoroutine(fadecolor); }
        }
    }

    private void CheckAlpha(float normalizedTimeLeft)
    {
        // Fires once per arrival at zero, because repeated UpdateTime(0) calls see the same last
        // value and do nothing.
        if (normalizedTimeLeft == 0 && normalizedTimeLeft != normalizedTimeLeft_last)
        {
            //set alpha
            if (fadecontent != null) { StopCoroutine(fadecontent); }
            fadecontent = FadeContent(false);
            StartCoroutine(fadecontent);
        }
    }

    public void EnableTimer()
    {
        // UpdateTime(0) may itself start a fade out. That fade is stopped below and replaced by a
        // fade in that also activates Content.
        UpdateTime(0);

        if (fadecontent != null) { StopCoroutine(fadecontent); }
        fadecontent = FadeContent(true, true);
        StartCoroutine(fadecontent);
    }

    public void DisableTimer()
    {
        UpdateTime(0);

        if (fadecontent != null) { StopCoroutine(fadecontent); }
        fadecontent = FadeContent(false, true);
        StartCoroutine(fadecontent);
    }

    /// <summary>
    /// Fades alpha linearly over 0.35 s. With withEnabling, Content is activated before a fade in
    /// and deactivated after a fade out.
    /// </summary>
    private IEnumerator FadeContent(bool toVisible, bool withEnabling = false)
    {
        if (withEnabling && toVisible) { Content.SetActive(true); }
        float timer = this.fadeTimerMax;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            ContentCG.alpha = toVisible ? (1f - timer / fadeTimerMax) : timer / fadeTimerMax;
            yield return null;
        }
        if (withEnabling && !toVisible) { Content.SetActive(false); }
        yield return null;
    }

    /// <summary>
    /// Lerps both images toward the end colours over 0.25 s, or back when toEndColor is false. The
    /// last frame can push the parameter past 1, which Color.Lerp clamps.
    /// </summary>
    private IEnumerator FadeColor(bool toEndColor)
    {
        float timer = fadeTimerMax_color;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            BackgroundImg.color = Color.Lerp(cBackgroundStd, cBackgroundEnd, toEndColor ? (1f - timer / fadeTimerMax_color) : timer / fadeTimerMax_color);
            TimerRightImg.color = Color.Lerp(cTimerStd, cTimerEnd, toEndColor ? (1f - timer / fadeTimerMax_color) : timer / fadeTimerMax_color);
            yield return null;
        }
        yield return null;
    }
}
