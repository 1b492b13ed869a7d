using System;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mini game's game-over display: colours the game-over overlay and lets it fade in the reason,
/// then calls back.
/// </summary>
public class StandardGameOver : MonoBehaviour, IMiniGameUIComponent, IMiniGameGameOverUI
{
    public MiniGameGameOverComponent GameOver;

    public RectTransform MainTransform
    {
        get { return transform as RectTransform; }
    }

    public void Initialize(MiniGame game, MiniGameContext context)
    {
        ResetAll();
    }

    public void ResetAll()
    {
        GameOver.Reset();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void SetGameOver(string reason, Color backgroundColor, Color textColor, bool showBackground, Action whenDone)
    {
        Show();
        GameOver.ReasonText.color = textColor;
        foreach (Image img in GameOver.Backgrounds)
        {
            img.color = backgroundColor;
        }
        GameOver.Init(reason, showBackground, whenDone);
    }
}
