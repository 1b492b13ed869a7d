/*
 * Timer bar for a round. It starts full and drains as SetNormalizedTime is fed the fraction of
 * time used. Initialize resets the bar first, then moves it under the header and pins it at its
 * anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundTimer : MonoBehaviour, IMiniGameUIComponent, IMiniGameTimerUI {

    private MiniGameContext _context;

    public Image FillTimer;

    public RectTransform MainTransform {
        get {
            return transform as RectTransform;
        }
    }

    

    #region IMiniGameUIComponent implementation

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Initialize(Think.Data.Models.MiniGame game, MiniGameContext context) {
        ResetAll();
        _context = context;
        // The header must implement IMiniGameUIComponent, or this cast throws.
        transform.parent = ((IMiniGameUIComponent)_context.Controller.Header).MainTransform.transform;
        MainTransform.anchoredPosition = new Vector2(0f, 0f);
    }
    public void ResetAll() {
        SetNormalizedTime(0f);
    }
    public void Show() {
        gameObject.SetActive(true);
    }

    #endregion


    #region IMiniGameTimerUI implementation

    public void SetNormalizedTime(float time) {
        // Inverted so the bar empties: 0 gives a full bar, 0.25 gives 0.75, and 1 gives an empty
        // bar.
        FillTimer.fillAmount = 1f - time;

    }

    #endregion



}
