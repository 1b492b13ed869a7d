using Think.Data.Models;
using UnityEngine;

/// <summary>
/// A part of the mini game's screen that stays for the whole game (header, timer, background...);
/// it is initialized with the game on every start and restart.
/// </summary>
public interface IMiniGameUIComponent
{
    RectTransform MainTransform { get; }

    void Initialize(MiniGame game, MiniGameContext context);
    void ResetAll();
}
