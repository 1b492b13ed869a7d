/*
 * Fills the header with the game's colours and upper-case title, and shows feedback text that
 * fades out through a coroutine. The running fade is kept in a field so that ResetAll can stop it.
 * GiveFeedback calls ResetAll first, so a new feedback text always replaces the old one instead of
 * fading alongside it.
 */
using System.Collections;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mini game's header in the game's header colours: the title, and a feedback text (such as a
/// streak "X2") that fades out.
/// </summary>
public class MiniGameStandardHeader : MonoBehaviour, IMiniGameUIComponent, IMiniGameHeader, IMiniGameFeedbackUI
{
    public Image Background;
    public Text TitleText;
    public Text FeedbackText;

    private IEnumerator _feedbackFade;

    public RectTransform MainTransform
    {
        get { return transform as RectTransform; }
    }

    public void Initialize(MiniGame game, MiniGameContext context)
    {
        // The object is activated first, because a coroutine started on an inactive object would
        // not run.
        Show();
        Background.color = ColorManager.ParseHex(game.HeaderColor);
        TitleText.text = game.Title.ToUpper();
        TitleText.color = ColorManager.ParseHex(game.HeaderFontColor);
        ResetAll();
    }

    public void ResetAll()
    {
        if (_feedbackFade != null)
            StopCoroutine(_feedbackFade);
        FeedbackText.text = string.Empty;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void GiveFeedback(string text, Color color, float duration)
    {
        ResetAll();
        FeedbackText.text = text;
        FeedbackText.color = color;
        _feedbackFade = FadeFeedback(color, duration);
        StartCoroutine(_feedbackFade);
    }

    IEnumerator FadeFeedback(Color color, float duration)
    {
        float timer = duration;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            // Alpha is the remaining time over the duration. For example, with a duration of 2 and
            // 0.5 s left, alpha is 0.25. Clamp01 keeps the last frame's negative timer at zero.
            // With a duration of 0 or less, the loop never runs and the text clears at once.
            color.a = Mathf.Clamp01(timer / duration);
            FeedbackText.color = color;
            yield return null;
        }
        FeedbackText.text = string.Empty;
    }
}
