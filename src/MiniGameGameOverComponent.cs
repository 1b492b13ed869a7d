/*
 * Shows a game-over message on a canvas group and calls back when its fade ends. Init sets the
 * reason text and toggles the background images. It then fades in over half a second and waits one
 * more second before calling the stored callback. FadeOut stores a new callback and fades to
 * invisible after an optional delay.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MiniGameGameOverComponent : MonoBehaviour
{
    public CanvasGroup canvasgroup;
    public Text ReasonText;

    public Image[] Backgrounds;

    /// <summary>
    /// Shared by Init and FadeOut, and the latest call wins. A FadeOut during the fade in therefore
    /// also replaces the callback that the fade in will call.
    /// </summary>
    private Action whenDone;

    private GameOverType currentType = GameOverType.custom;

    public void Reset()
    {
        canvasgroup.alpha = 0;
    }

    public enum GameOverType
    {
        none,
        custom,
        time_is_up,
        no_more_lives
    }

    /// <summary>
    /// The text is set before delegating because the custom case leaves ReasonText unchanged.
    /// </summary>
    public void Init(string reasonText, bool showBackground, Action _whenDone)
    {
        ReasonText.text = reasonText;
        Init(GameOverType.custom, showBackground, _whenDone);
    }

    public void Init(GameOverType type, bool showBackground, Action _whenDone)
    {
        this.whenDone = _whenDone;

        foreach (Image img in Backgrounds)
        {
            img.gameObject.SetActive(showBackground);
        }

        switch (type)
        {
            case GameOverType.no_more_lives:
                ReasonText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_GAME_OVER_NO_MORE_LIVES").ToUpper();
                break;
            case GameOverType.time_is_up:
                ReasonText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_GAME_OVER_TIME_IS_UP").ToUpper();
                break;
            case GameOverType.custom:
                //text is already set
                break;
            case GameOverType.none:
                ReasonText.text = string.Empty;
                break;
        }

        StartCoroutine(CR_Fade(true, 0.5f, 0f));
    }

    public void FadeOut(float fadeTime, Action _whenDone, float delay = 0)
    {
        this.whenDone = _whenDone;
        StartCoroutine(CR_Fade(false, fadeTime, delay));
    }

    /// <summary>
    /// After the delay, alpha moves linearly over fadeTime. Only a fade in then holds for one
    /// second before the callback runs.
    /// </summary>
    private IEnumerator CR_Fade(bool fadeToVisible = true, float fadeTime = 0.5f, float delay = 0f)
    {
        yield return new WaitForSeconds(delay);
        float timermax = fadeTime;

        while (fadeTime > 0)
        {
            fadeTime -= Time.deltaTime;
            canvasgroup.alpha = fadeToVisible ? (1f - fadeTime / timermax) : (fadeTime / timermax);
            yield return null;
        }

        if (fadeToVisible) { yield return new WaitForSeconds(1f); } //add delay for the "game over" disclosure
        if (whenDone != null)
        {
            whenDone();
        }
    }
}
