using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PostGameCards : MonoBehaviour, IMiniGameUIComponent {
    public GameObject Content;
    
    public MiniGameHighscoreCard[] HighscoreCards;
    public MiniGameHighscoreFriendCard[] FriendCards;
    int minigameHighscore;
    int currentScore;
    public float cardMoveTime;

    MiniGameContext _context;

    Think.Data.Models.MiniGame _game;

    public RectTransform MainTransform {
        get {
            return transform as RectTransform;
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Initialize(Think.Data.Models.MiniGame game, MiniGameContext context) {
        _context = context;
        _game = game;
        // Read as each round starts, before the round's score is stored.
        minigameHighscore = Singleton<MiniGameHighscoreManager>.Instance.GetHighscoreForMinigame(_game.Id);
    }

    public void ResetAll() {
        Content.gameObject.SetActive(false);
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Captures this round's score once per showing. The share action and the card choice both
    /// read it and the highscore stored before the round.
    /// </summary>
    public void StartAnimating(Action whenDone) {
        Show();
        currentScore = _context.GameScore;
        StartCoroutine(AnimateAll(whenDone));
    }

    public void ShareClick() {
        var background = _context.Controller.Background as MiniGameStandardBackground;
        var texture = background.Background.texture;
        var bgColor = background.Background.color;
        var overlayColor = background.Overlay.color;
        // Shares whichever is larger, this round's score or the stored highscore.
        Singleton<ShareManager>.Instance.MiniGameShareImage(_context.Game.Title, ( currentScore > minigameHighscore ? currentScore : minigameHighscore ), texture, bgColor, overlayColor, _game.Id);
    }

    System.Collections.IEnumerator AnimateAll(Action whenDone) {
        // Every card starts disabled and unflagged, so nothing from an earlier showing carries
        // over.
        Content.gameObject.SetActive(true);
        for (int i = 0; i < HighscoreCards.Length; i++) {
            HighscoreCards[i].SetEnabled(false);
            HighscoreCards[i].SetShouldBeShown(false);
        }
        // One card is set up. "Not your best" is used when the highscore from before the round is
        // not below the round's score, and "new highscore" when it is.
        int cardIndex = 0;
        //maybe not your best
        if (minigameHighscore >= currentScore) {
            HighscoreCards[cardIndex++].Init(MiniGameHighscoreCard.CardType.notyourbest, minigameHighscore, ShareClick);
        }
        //maybe general highscore
        if (minigameHighscore < currentScore) {
            HighscoreCards[cardIndex++].Init(MiniGameHighscoreCard.CardType.newhighscore, minigameHighscore, ShareClick);
        }
        for (int i = 0; i < HighscoreCards.Length; i++) {
            if (HighscoreCards[i].ShouldThisCardBeShown) {
                // The 0.35 s wait comes before each flagged card, so cards appear one at a time.
                // With one card, whenDone runs about 3.35 s after start.
                yield return new WaitForSeconds(0.35f);
                HighscoreCards[i].SetEnabled(true);
                HighscoreCards[i].StartAnimating(cardMoveTime);
            }
        }
        yield return new WaitForSeconds(3.0f);
        if (whenDone != null)
            whenDone();
        yield break;
    }
}
