/*
 * Runs the post-game score screen. Init records the score and the stored highscore for the mini
 * game and hides the content. StartAnimating then runs one coroutine with four stages. It slides
 * the score card in, counts the points up over one second while revealing stars, and reveals the
 * chosen highscore card. Three seconds after the last reveal it calls the callback. Init must run
 * first, because the coroutine reads the values it stores.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MiniGameHighscoreComponent : MonoBehaviour
{
    public GameObject Content;
    public RectTransform ScoreCardContent;

    public Image[] Stars;
    public Text Points;
    public Text PointDifference;

    public MiniGameHighscoreCard[] HighscoreCards;
    public MiniGameHighscoreFriendCard[] FriendCards;

    private int currentScore = 0;

    /// <summary>
    /// The stored highscore, read in Init and compared with currentScore to choose the card.
    /// </summary>
    private int minigameHighscore = 0;

    [Header("Score Animation")]
    public float scoreCardMoveTime;
    public AnimationCurve scoreCardMoveCurve;

    [Header("Cards animation")]
    public float cardMoveTime;

    private Guid minigameId = Guid.Empty;

    public void Init(int _score, Guid _minigameId)
    {
        currentScore = _score;
        this.minigameId = _minigameId;

        minigameHighscore = Singleton<MiniGameHighscoreManager>.Instance.GetHighscoreForMinigame(minigameId);

        Points.text = string.Empty;
        PointDifference.text = string.Empty;

        Content.gameObject.SetActive(false);
    }

    public void StartAnimating(Action whenDone)
    {
        StartCoroutine(AnimateAll(whenDone));
    }

    private IEnumerator AnimateAll(Action whenDone)
    {
        // Every star and card is reset first, so a replay starts from a clean state.
        Content.gameObject.SetActive(true);

        for (int i = 0; i < Stars.Length; i++)
        {
            Stars[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < HighscoreCards.Length; i++)
        {
            HighscoreCards[i].SetEnabled(false);
            HighscoreCards[i].SetShouldBeShown(false);
        }

        int cardIndex = 0;
        // The highscore was read before this score was stored: a higher or equal one shows "not
        // your best", a lower one makes this score the new highscore.
        if (minigameHighscore >= currentScore)
        {
            HighscoreCards[cardIndex++].Init(MiniGameHighscoreCard.CardType.notyourbest, minigameHighscore);
        }
        if (minigameHighscore < currentScore)
        {
            HighscoreCards[cardIndex++].Init(MiniGameHighscoreCard.CardType.newhighscore, minigameHighscore);
        }

        // Slides from (0, 500) to the card's position at this moment, using the same capped frame
        // time as the cards.
        Vector2 startPos = new Vector2(0, 500f);
        Vector2 endPos = ScoreCardContent.anchoredPosition;

        float timer = scoreCardMoveTime;
        while (timer > 0)
        {
            timer -= Mathf.Clamp(Time.deltaTime, 0, 0.03f);
            ScoreCardContent.anchoredPosition = Vector2.Lerp(startPos, endPos, scoreCardMoveCurve.Evaluate(1f - (timer / scoreCardMoveTime)));
            yield return null;
        }

        timer = 1;
        float timerUp = 0;
        int shownScore = 0;
        // Stars = ceil(3 × score / 100000), so 40000 gives ceil(1.2) = 2 and 0 gives none. Scores
        // above 100000 are capped by Stars.Length in the loop below.
        int starCount = Mathf.CeilToInt(3f * currentScore / 100000f);

        Points.text = Singleton<LanguageManager>.Instance.FormatNumberValue(currentScore, 0);

        while (timer > 0)
        {
            timer -= Mathf.Clamp(Time.deltaTime, 0, 0.03f);
            timerUp = 1f - (timer / 1);

            // Mathf.Lerp clamps its parameter, so the last frame shows the full score even when
            // the timer steps past zero.
            shownScore = (int)Mathf.Lerp(0, currentScore, timerUp);

            Points.text = Singleton<LanguageManager>.Instance.FormatNumberValue(shownScore, 0);

            for (int i = 0; i < Stars.Length && i < starCount; i++)
            {
                // Star i appears once i thirds of the second have passed. Star 0 shows on the
                // first frame and star 2 after two thirds.
                if (!Stars[i].gameObject.activeInHierarchy && timerUp > (i * (1f / 3f)))
                {
                    Stars[i].gameObject.SetActive(true);
                }
            }

            yield return null;
        }

        // Cards marked by Init are revealed in order, each after a 0.35 s wait. Their slides run
        // in parallel with the following 3 s wait before whenDone.
        for (int i = 0; i < HighscoreCards.Length; i++)
        {
            if (HighscoreCards[i].ShouldThisCardBeShown)
            {
                yield return new WaitForSeconds(0.35f);

                HighscoreCards[i].SetEnabled(true);
                HighscoreCards[i].StartAnimating(cardMoveTime);
            }
        }

        yield return new WaitForSeconds(3f);

        if (whenDone != null)
        {
            whenDone();
        }
    }
}
