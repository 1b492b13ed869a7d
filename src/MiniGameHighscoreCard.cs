/*
 * One result card on the post-game highscore screen. Init fills the icon and texts for the
 * new-highscore and not-your-best types and hides every other type. The owning screen reads
 * ShouldThisCardBeShown, then calls SetEnabled and StartAnimating to slide the content up into
 * place. ShareClick invokes the callback passed to Init, if there is one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MiniGameHighscoreCard : MonoBehaviour
{
    public enum CardType
    {
        highscore,
        goodjob,
        newhighscore,
        weeklyranking,
        notyourbest
    }

    /// <summary>
    /// Set through Init or SetShouldBeShown and read by the highscore screen to decide which cards
    /// to reveal.
    /// </summary>
    public bool ShouldThisCardBeShown { get; private set; }

    [Header("Icon names")]
    public string iconThumbsUp;
    public string iconNotEnough;
    public string iconHighscore;
    public string iconCub;
    public string iconMedal;

    [Header("Visuals")]
    public RectTransform ContentRT;
    public GameObject ContentParent;
    public SVGImporter.SVGImage Icon;
    public Text Header;
    public Text SubText;
    public Text ShareText;

    [Header("Animation")]
    public AnimationCurve MoveCurve;

    private Action _shareClickAction;

    public void SetEnabled(bool enabled)
    {
        ContentParent.SetActive(enabled);
    }

    /// <summary>
    /// Marks the card as shown first, then turns that off for types without a case, such as
    /// highscore or weeklyranking.
    /// </summary>
    public void Init(CardType cardtype, int minigameHighscore, Action shareClick = null)
    {
        _shareClickAction = shareClick;

        SetShouldBeShown(true);

        switch (cardtype)
        {
            case CardType.newhighscore:
                Icon.vectorGraphics = Singleton<GraphicsResourceManager>.Instance.Get(iconCub);
                Header.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_SCORECARD_NEW_HIGHSCORE_HEADER").ToUpper();
                SubText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_SCORECARD_NEW_HIGHSCORE");
                ShareText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_POST_GAME_SHARE");
                break;
            case CardType.notyourbest:
                Icon.vectorGraphics = Singleton<GraphicsResourceManager>.Instance.Get(iconCub);
                Header.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_SCORECARD_NOT_BEST_HEADER").ToUpper();
                // The stored highscore is inserted into {score}, formatted with no decimals.
                SubText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_SCORECARD_NOT_BEST")
                    .Replace("{score}", Singleton<LanguageManager>.Instance.FormatNumberValue(minigameHighscore, 0));
                ShareText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_POST_GAME_SHARE");
                break;
            default:
                SetShouldBeShown(false);
                break;
        }
    }

    public void SetShouldBeShown(bool showCard)
    {
        ShouldThisCardBeShown = showCard;
    }

    public void StartAnimating(float repositioningTime)
    {
        StartCoroutine(Animate(repositioningTime));
    }

    /// <summary>
    /// Slides from 1200 units below to the position held when the animation starts, with x forced
    /// to 0. Frame time is capped at 0.03 s so a long frame cannot skip most of the curve. For
    /// example, movetime 0.6 at 60 fps takes about 36 frames.
    /// </summary>
    private IEnumerator Animate(float movetime)
    {
        Vector2 endPos = ContentRT.anchoredPosition;
        Vector2 startPos = new Vector2(0, endPos.y - 1200);

        float timer = movetime;
        while (timer > 0)
        {
            timer -= Mathf.Clamp(Time.deltaTime, 0, 0.03f);
            ContentRT.anchoredPosition = Vector2.Lerp(startPos, endPos, MoveCurve.Evaluate(1f - (timer / movetime)));
            yield return null;
        }
        yield return null;
    }

    public void ShareClick()
    {
        DebugManager.Log("Share click");
        if (_shareClickAction != null)
        {
            _shareClickAction();
        }
    }
}
