/*
 * Shows a mini-game's tutorial tip as a flow step, but only when TutorialManager reports that this
 * game type's tutorial has not been had yet. Begin shows the tip and calls endAction(true) from
 * the tip's callback. PreloadResources, ResetAll and the fade hooks do nothing.
 */
using System;
using Think.Data.Models;
using UnityEngine;

public class TutorialFlow : MonoBehaviour, IMiniGameFlowComponent 
{
    public RectTransform MainTransform { get { return transform as RectTransform; } }

    MiniGame CurrentMiniGame;
    Action<bool> _endAction;
    MiniGameContext _context;

    public void PreloadResources(MiniGame game, MiniGameContext context)
    { }

    public bool ShoulShowFlow(MiniGame game, MiniGameContext context)
    {
        bool hasHad = Singleton<TutorialManager>.Instance.HasHadTutorial(Singleton<TutorialManager>.Instance.GetMiniGameTutorialType(game.GameTypeEnum));
        return !hasHad;
    }

    public void Begin(MiniGame game, MiniGameContext context, Action<bool> endAction)
    {
        CurrentMiniGame = game;
        _endAction = endAction;
        _context = context;

        Singleton<TutorialManager>.Instance.ShowMinigameTutorialTip(game.GameTypeEnum, () =>
        {
            endAction(true);
        }, false);
    }

    public void ResetAll()
    { }

    public void FadeInStarted(MiniGame game, MiniGameContext context) { }
    public void FadeOutEnded(MiniGame game, MiniGameContext context) { }
}
