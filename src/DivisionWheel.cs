/*
 * Draws a season's progress as a circular gauge, with a radial fill for the points earned and
 * marker lines and labels for the relegation, promotion and win thresholds placed around the ring.
 * InitWithSeason stores the season and writes the header texts. It then computes the ratios,
 * geometry and colours that the four visual methods read, so SetStuffForVisuals must run before
 * them. Each threshold becomes a fraction of the ring, which is turned into a clockwise angle from
 * the top and used to place and rotate its line and label. A line and its label switch to the
 * reached colours once the points meet that threshold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Think.Data.Models;

public class DivisionWheel : MonoBehaviour
{
    public Text SeasonHeader;
    public Text SeasonPromotion;
    public Text SeasonRelegation;
    public Text SeasonWin;

    public Text DivisionNumber;

    public Text PointsCounter;
    public Text MatchesCounter;

    public Image WheelFillerPoints;
    public Image RelegationLine;
    public Image PromotionLine;
    public Image WinLine;




    private Season season;
    private Match match;

    /// <summary>
    /// Width of the fill image, used as the ring's diameter; half of it is the radius that the
    /// markers and labels are placed against.
    /// </summary>
    private float fillerWidth;

    /// <summary>
    /// Fractions of the full ring, each found by dividing a value by WinLimit + 3; set by
    /// SetStuffForVisuals.
    /// </summary>
    private float pointsRatio;
    private float relegationRatio;
    private float promotionRatio;
    private float winRatio;

    /// <summary>
    /// Parent of the fill image; the markers' anchored positions are computed in its local space.
    /// </summary>
    private RectTransform parentTrans;

    private Color lineColorReached;
    private Color lineColorUnreached;

    private ThinkColorType indicatorTextColorReached = ThinkColorType.Blue;
    private ThinkColorType indicatorTextColorUnreached = ThinkColorType.OverlayBackground;


    public void InitWithSeason(Season _season)
    {
        season = _season;

        SetHeaders();
        SetStuffForVisuals();
        SetPointsVisuals();
        SetRelegationVisuals();
        SetPromotionVisuals();
        SetWinVisuals();
    }

    private void SetHeaders()
    {
        int divInt = season.Division;

        DivisionNumber.text = divInt.ToString();

        // The name comes from the DivisionManager entry whose Index equals the season's division;
        // with no match the header shows "?".
        var division = DivisionManager.Divisions.FirstOrDefault(x => x.Index == divInt);

        if (division != null)
        {
            SeasonHeader.text = Singleton<LanguageManager>.Instance.GetString(division.NameString).ToUpper();
        }
        else
        {
            SeasonHeader.text = "?";
        }

        PointsCounter.text = season.Points.ToString();
        // Shows played over maximum matches, so 12 of 20 gives "12/20".
        MatchesCounter.text = $"{season.MatchesPlayed}/{season.MatchesMax}";
    }


    private void SetStuffForVisuals()
    {
        // The full circle stands for three points more than the win limit, so the win marker never
        // reaches the top again. With WinLimit 27 this gives 30: 6 points fill 0.2 of the ring and
        // the win marker sits at 0.9, or 324 degrees.
        int maxPoints = season.WinLimit + 3;

        pointsRatio = (float)season.Points / maxPoints;
        relegationRatio = (float)season.RelegationLimit / maxPoints;
        promotionRatio = (float)season.PromotionLimit / maxPoints;
        winRatio = (float)season.WinLimit / maxPoints;

        fillerWidth = WheelFillerPoints.rectTransform.rect.width;
        parentTrans = WheelFillerPoints.transform.parent.GetComponent<RectTransform>();

        lineColorReached = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Foreground);
        lineColorUnreached = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Background);
        // Unreached lines use the background colour at 15% opacity, so they stay faint until their
        // threshold is met.
        lineColorUnreached.a = 0.15f;

    }

    private void SetPointsVisuals()
    {
        WheelFillerPoints.fillAmount = pointsRatio;
    }

    private void SetRelegationVisuals()
    {
        // A negative angle about the z axis turns clockwise, so ratio 0.25 turns the up vector 90
        // degrees to point right (1, 0, 0); markers therefore run clockwise from twelve o'clock.
        Vector3 vecDir = (Quaternion.AngleAxis(-360f * relegationRatio, Vector3.forward) * Vector3.up);

        // The line's centre sits half its own height inside the ring's outer edge, measured from
        // the fill image's centre in parent space.
        Vector3 relLocPos = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position) + vecDir * (fillerWidth / 2f - RelegationLine.rectTransform.rect.height/2f);

        // vecDir is a unit vector, so this sum lies between 1 and about 1.414 and is never zero.
        float both = Mathf.Abs(vecDir.x) + Mathf.Abs(vecDir.y);

        // Blends half the label's width and half its height by how horizontal or vertical the
        // direction is, then adds a 5 unit gap, so the label clears the ring on any side. Pointing
        // right gives half the width + 5; at 45 degrees it gives a quarter of the width plus a
        // quarter of the height + 5.
        float relTextOffset = 0.5f * SeasonRelegation.rectTransform.rect.width * Mathf.Abs(vecDir.x) / both + 0.5f * SeasonRelegation.rectTransform.rect.height * Mathf.Abs(vecDir.y) / both + 5f;

        Vector3 relTextPos = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position) + vecDir * (fillerWidth / 2f + relTextOffset);

        // A relegation limit of zero or less hides both the line and its label.
        if (season.RelegationLimit > 0)
        {
            RelegationLine.gameObject.SetActive(true);
            RelegationLine.rectTransform.anchoredPosition = relLocPos;
            RelegationLine.rectTransform.rotation = Quaternion.AngleAxis(-360f * relegationRatio, Vector3.forward);

            SeasonRelegation.gameObject.SetActive(true);
            // The "{0}" in the localised text is replaced with the limit before upper-casing.
            SeasonRelegation.text = Singleton<LanguageManager>.Instance.GetString("DIVISION_WHEEL_RELEGATION").Replace("{0}", season.RelegationLimit.ToString()).ToUpper();
            SeasonRelegation.rectTransform.anchoredPosition = relTextPos;

            // Reached means points at or above the limit; reached labels take Blue at full alpha,
            // others the overlay background at half alpha.
            bool pointsReached = season.Points >= season.RelegationLimit;
            RelegationLine.color = pointsReached ? lineColorReached : lineColorUnreached;
            SeasonRelegation.GetComponent<UIObjectSettings>().SetFontColor(pointsReached ? indicatorTextColorReached : indicatorTextColorUnreached, pointsReached ? 1f : 0.5f);
        }
        else
        {
            RelegationLine.gameObject.SetActive(false);
            SeasonRelegation.gameObject.SetActive(false);
        }
    }

    private void SetPromotionVisuals()
    {
        Vector3 vecDir = (Quaternion.AngleAxis(-360f * promotionRatio, Vector3.forward) * Vector3.up);

        Vector3 proLocPos = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position) + vecDir * (fillerWidth / 2f - PromotionLine.rectTransform.rect.height / 2f);

        float both = Mathf.Abs(vecDir.x) + Mathf.Abs(vecDir.y);

        float proTextOffset = 0.5f * SeasonPromotion.rectTransform.rect.width * Mathf.Abs(vecDir.x) / both + 0.5f * SeasonPromotion.rectTransform.rect.height * Mathf.Abs(vecDir.y) / both + 5f;

        Vector3 proTextPos = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position) + vecDir * (fillerWidth / 2f + proTextOffset);

        // A promotion limit of 100 or more hides the marker and label; otherwise they are placed
        // with the same geometry as relegation.
        if (season.PromotionLimit < 100)
        {
            PromotionLine.gameObject.SetActive(true);
            PromotionLine.rectTransform.anchoredPosition = proLocPos;
            PromotionLine.rectTransform.rotation = Quaternion.AngleAxis(-360f * promotionRatio, Vector3.forward);

            SeasonPromotion.gameObject.SetActive(true);
            SeasonPromotion.text = Singleton<LanguageManager>.Instance.GetString("DIVISION_WHEEL_PROMOTION").Replace("{0}", season.PromotionLimit.ToString()).ToUpper();
            SeasonPromotion.rectTransform.anchoredPosition = proTextPos;

            bool pointsReached = season.Points >= season.PromotionLimit;
            PromotionLine.color = pointsReached ? lineColorReached : lineColorUnreached;
            SeasonPromotion.GetComponent<UIObjectSettings>().SetFontColor(pointsReached ? indicatorTextColorReached : indicatorTextColorUnreached, pointsReached ? 1f : 0.5f);
        }
        else
        {
            PromotionLine.gameObject.SetActive(false);
            SeasonPromotion.gameObject.SetActive(false);
        }
    }

    private void SetWinVisuals()
    {

        // The win marker is always shown, with no limit check like those of the other two
        // thresholds.
        Vector3 vecDir = (Quaternion.AngleAxis(-360f * winRatio, Vector3.forward) * Vector3.up).normalized;

        Vector3 winLocPos = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position) + vecDir * (fillerWidth / 2f - PromotionLine.rectTransform.rect.height / 2f);

        float both = Mathf.Abs(vecDir.x) + Mathf.Abs(vecDir.y);

        float winTextOffset = 0.5f * SeasonWin.rectTransform.rect.width * Mathf.Abs(vecDir.x) / both + 0.5f * SeasonWin.rectTransform.rect.height * Mathf.Abs(vecDir.y) / both + 5f;

        Vector3 winTextPos = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position) + vecDir * (fillerWidth / 2f + winTextOffset);

        WinLine.rectTransform.anchoredPosition = winLocPos;
        WinLine.rectTransform.rotation = Quaternion.AngleAxis(-360f * winRatio, Vector3.forward);

        SeasonWin.text = Singleton<LanguageManager>.Instance.GetString("DIVISION_WHEEL_WIN").Replace("{0}", season.WinLimit.ToString()).ToUpper();
        SeasonWin.rectTransform.anchoredPosition = winTextPos;

        bool pointsReached = season.Points >= season.WinLimit;
        WinLine.color = pointsReached ? lineColorReached : lineColorUnreached;
        SeasonWin.GetComponent<UIObjectSettings>().SetFontColor(pointsReached ? indicatorTextColorReached : indicatorTextColorUnreached, pointsReached ? 1f : 0.5f);
    }
}
