using System;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// One step of a mini game run by MiniGameController: it is faded in, begun, and reports through the
/// end action whether the game goes on to the next step.
/// </summary>
public interface IMiniGameFlowComponent
{
    RectTransform MainTransform { get; }

    void PreloadResources(MiniGame game, MiniGameContext context);
    bool ShoulShowFlow(MiniGame game, MiniGameContext context);
    void Begin(MiniGame game, MiniGameContext context, Action<bool> endAction);
    void ResetAll();
    void FadeInStarted(MiniGame game, MiniGameContext context);
    void FadeOutEnded(MiniGame game, MiniGameContext context);
}
