/*
 * Draws a season's progress as a radial fill wheel, with an optional marker at one threshold: the
 * relegation, promotion or win limit. InitWithSeason stores the season and then runs its steps in
 * a fixed order: header text, ratios and colors, the fill, the marker and label, and finally the
 * wheel's horizontal position. The marker and position steps read the ratios and parent transform
 * that SetStuffForVisuals stores, so that call must come before them.
 */
using System.Linq;
using Think.Data.Models;
using UnityEngine.UI;
using UnityEngine;

public class DivisionWheelSimple: MonoBehaviour {
    public Text SeasonHeader;
    public Text MarkerText;
    public Text DivisionNumber;
    public Image WheelFillerPoints;
    public Image Marker;
    public RectTransform wheel;
    public float wheelPositionXLeft;
    public float wheelPositionXRight;
    public float wheelPositionXMid;

    /// <summary>
    /// Set only by InitWithSeason, and read by every setup step after it.
    /// </summary>
    Season season;
    Match match;
    private float fillerWidth;
    private float pointsRatio;
    private float relegationRatio;
    private float promotionRatio;
    private float winRatio;
    private RectTransform parentTrans;
    /// <summary>
    /// Offset of the marker label from the wheel centre; SetMarkerVisuals flips its signs by angle.
    /// </summary>
    private Vector2 markerDisplacement = new Vector2(155, 60);
    private Color lineColorReached;
    private Color lineColorUnreached;
    private ThinkColorType markerTextColor = ThinkColorType.Background;

    public void InitWithSeason(Season _season, bool showMarker, bool showRelegation, bool showPromotion) {
        season = _season;

        SetHeaders();
        SetStuffForVisuals();
        SetPointsVisuals();
        SetMarkerVisuals(showMarker, showRelegation, showPromotion);
        SetOwnPosition(showMarker, showRelegation, showPromotion);
    }

    /// <summary>
    /// Shows the division number and looks up the division whose Index matches it; if none matches,
    /// the header falls back to "?".
    /// </summary>
    private void SetHeaders() {
        int divInt = season.Division;
        DivisionNumber.text = divInt.ToString();

        Division div = DivisionManager.Divisions.FirstOrDefault(x => x.Index == divInt);
        if(div != null) {
            SeasonHeader.text = Singleton<LanguageManager>.Instance.GetString(div.NameString).ToUpper();
        } else {
            SeasonHeader.text = "?";
        }
    }
    
    /// <summary>
    /// All ratios share the denominator WinLimit + 3, so the win limit falls short of a full turn;
    /// e.g. WinLimit 27 and Points 15 give a maximum of 30, a pointsRatio of 0.5 and a winRatio of
    /// 0.9.
    /// </summary>
    private void SetStuffForVisuals() {
        int maxValue = season.WinLimit + 3;

        pointsRatio = (float)season.Points / maxValue;
        relegationRatio = (float)season.RelegationLimit / maxValue;
        promotionRatio = (float)season.PromotionLimit / maxValue;
        winRatio = (float)season.WinLimit / maxValue;

        fillerWidth = WheelFillerPoints.rectTransform.rect.width;
        // The parent rect is the coordinate space for the marker and label positions.
        parentTrans = WheelFillerPoints.transform.parent.GetComponent<RectTransform>();

        lineColorReached = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Foreground);
        lineColorUnreached = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Background);
        lineColorUnreached.a = 0.15f;
    }
    
    private void SetPointsVisuals() {
        // Unity clamps fillAmount to 0..1, so points above the maximum show a full wheel.
        WheelFillerPoints.fillAmount = pointsRatio;
    }
    
    private void SetMarkerVisuals(bool showMarker, bool relegation, bool promotion) {
        // Relegation takes priority over promotion, and the win limit is the fallback when neither
        // flag is set; the ratio, number and text key are all chosen in this order.
        float positionRatio = relegation ? relegationRatio : promotion ? promotionRatio : winRatio;
        int winLimitInt = relegation ? season.RelegationLimit : promotion ? season.PromotionLimit : season.WinLimit;
        string txtKey = relegation ? "DIVISION_WHEEL_RELEGATION" : promotion ? "DIVISION_WHEEL_PROMOTION" : "DIVISION_WHEEL_WIN";

        // Rotates the up vector clockwise by 360 * ratio about the z axis; e.g. a ratio of 0.25
        // gives a -90 degree turn and a direction pointing right.
        Vector3 direction = Quaternion.AngleAxis(-360 * positionRatio, Vector3.forward) * Vector3.up;
        // Steps from the fill centre along that direction by half the fill width less half the
        // marker height, so the marker sits just inside the wheel's outer edge.
        Vector3 v3 = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position) + direction * (fillerWidth/2 -Marker.rectTransform.rect.height/2);

        float angleDeg = 360 * positionRatio;

        Vector3 labelPosition = parentTrans.InverseTransformPoint(WheelFillerPoints.rectTransform.position);
        // Angles from 180 to 360, the left half of the wheel, move the label left; smaller angles
        // move it right.
        labelPosition.x += markerDisplacement.x * (angleDeg >= 180 && angleDeg <= 360 ? -1 : 1);
        // Together the two ranges cover -90 to 270, so the label moves down for ratios up to 0.75
        // and up only beyond that; e.g. 300 degrees moves it up.
        labelPosition.y += markerDisplacement.y * ((angleDeg >= -90 && angleDeg <= 90) || (angleDeg >= 90 && angleDeg <= 270) ? -1 : 1);

        if(showMarker) {
            Marker.gameObject.SetActive(true);
            Marker.rectTransform.anchoredPosition = v3;
            Marker.rectTransform.rotation = Quaternion.AngleAxis(-360 * positionRatio, Vector3.forward);
        
            MarkerText.gameObject.SetActive(true);
            // The localized text's "{0}" is replaced by the threshold number before uppercasing.
            MarkerText.text = Singleton<LanguageManager>.Instance.GetString(txtKey).Replace("{0}", winLimitInt.ToString()).ToUpper();
            MarkerText.rectTransform.anchoredPosition = labelPosition;

            // Left-half labels align right so the text runs away from the wheel centre.
            MarkerText.alignment = angleDeg >= 180 && angleDeg <= 360 ? TextAnchor.MiddleRight : TextAnchor.MiddleLeft;

            MarkerText.GetComponent<UIObjectSettings>().SetFontColor(markerTextColor, 0.5f);
        } else {
            Marker.gameObject.SetActive(false);
            MarkerText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// With a marker, the wheel moves right when the shown threshold is at or past half a turn and
    /// stays left otherwise; without one, it is centred. The flags are checked in the same priority
    /// as in SetMarkerVisuals.
    /// </summary>
    private void SetOwnPosition(bool showMarker, bool relegation, bool promotion) {
        float usedPosition = wheelPositionXLeft;

        if(showMarker) {
            if(relegation && relegationRatio >= 0.5f) {
                usedPosition = wheelPositionXRight;
            } else if(!relegation && promotion && promotionRatio >= 0.5f) {
                usedPosition = wheelPositionXRight;
            } else if(!relegation && !promotion && winRatio >= 0.5f) {
                usedPosition = wheelPositionXRight;
            }
        } else {
            usedPosition = wheelPositionXMid;
        }
        
        Vector2 pos = wheel.anchoredPosition;
        pos.x = usedPosition;
        wheel.anchoredPosition = pos;
    }
}
