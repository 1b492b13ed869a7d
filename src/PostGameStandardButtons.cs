/*
 * Post-game button panel: Initialize tints the try-again button from the game's start-button
 * colours and keeps the context that both click handlers route through. Show(Action) stores a
 * callback that ContinueClick prefers over exiting the mini game; plain Show, Hide and ResetAll
 * leave any stored callback in place, so it carries over to later showings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PostGameStandardButtons : MonoBehaviour, IMiniGameUIComponent {
    public Text TryAgainButtonText;
    public Image TryAgainButtonImage;
    public Text ContinueButtonText;
    public Image ContinueButtonImage;

    Action _continueClickAction;

    MiniGameContext _context;

    public RectTransform MainTransform {
        get {
            return transform as RectTransform;
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Initialize(Think.Data.Models.MiniGame game, MiniGameContext context) {
        // Only the try-again button is tinted; the continue button keeps whatever colours it
        // already has.
        TryAgainButtonImage.color = ColorManager.ParseHex(game.StartButtonColor);
        TryAgainButtonText.color = ColorManager.ParseHex(game.StartButtonFontColor);
        _context = context;
    }

    public void ResetAll() {
        gameObject.SetActive(false);
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Show(Action continueClickAction) {
        _continueClickAction = continueClickAction;
        gameObject.SetActive(true);
    }

    public void TryAgainClick() {
        _context.Controller.RestartMiniGame();
    }

    public void ContinueClick() {
        // Null until Show(Action) passes a callback, and then continue exits the mini game.
        if (_continueClickAction != null) {
            _continueClickAction();
        } else {
            _context.Controller.ExitMiniGame();
        }
    }
}
