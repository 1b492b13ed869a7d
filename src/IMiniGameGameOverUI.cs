using System;
using UnityEngine;

/// <summary>
/// Shows the game-over reason and calls back once it has been shown.
/// </summary>
public interface IMiniGameGameOverUI
{
    void SetGameOver(string reason, Color backgroundColor, Color textColor, bool showBackground, Action whenDone);
}
