using System;
using Think.Data.Models;

/// <summary>
/// Remembers on the device which tutorials the user has had: the tutorial match once it ends, a
/// mini game's tip once it is closed. Shows the mini game tips and lets the lifeline panel go on.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    public static event Action MatchLifelineExplainDone;

    protected override void Awake()
    {
        base.Awake();
        MatchManager.MatchStopped += OnMatchStopped;
        LifelinePanel.LifelinePanelShowing += OnLifelinePanelShowing;
    }

    public bool HasHadTutorial(TutorialType type)
    {
        return StorageManager.Load<bool>("tutorial_had_" + type);
    }

    private void SetHadTutorial(TutorialType type)
    {
        StorageManager.Save("tutorial_had_" + type, true);
    }

    private void OnMatchStopped()
    {
        if (MatchManager.Instance.IsTutorialMatch)
            SetHadTutorial(TutorialType.match_overall);
    }

    /// <summary>
    /// The panel itself shows what the lifeline does, so there is nothing more to explain and the
    /// panel may go on.
    /// </summary>
    private void OnLifelinePanelShowing(LifelineState state, Lifeline lifeline)
    {
        if (MatchLifelineExplainDone != null)
            MatchLifelineExplainDone();
    }

    public TutorialType GetMiniGameTutorialType(MiniGameTypes gameType)
    {
        return (TutorialType)Enum.Parse(typeof(TutorialType), "minigame_" + gameType.ToString().ToLower());
    }

    /// <summary>
    /// Shows how the mini game is played; onClose runs when the user closes the tip. Unless it is
    /// shown again on request (isReplay), the tutorial then counts as had.
    /// </summary>
    public void ShowMinigameTutorialTip(MiniGameTypes gameType, Action onClose, bool isReplay)
    {
        var type = GetMiniGameTutorialType(gameType);
        var key = "TUTORIAL_TIP_" + gameType.ToString().ToUpper();
        NotificationManager.Instance.ShowOptionMessage(LanguageManager.Instance.GetString(key + "_HEADER"), LanguageManager.Instance.GetString(key + "_TEXT"), ButtonTextOption.Accept, ButtonTextOption.Cancel, answer =>
        {
            if (!isReplay)
                SetHadTutorial(type);
            onClose();
        });
    }
}
