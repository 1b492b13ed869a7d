/*
 * Runs a minigame as a sequence of flow screens, drawn over UI components that persist across all
 * of them. StartGame stores the game data and calls Initialize. Initialize creates the flow and
 * persistent children, or on restart hides and resets the existing ones, then preloads and hides
 * every flow and starts the first flow that agrees to be shown. Each flow fades in and is then
 * begun with FlowEnded as its callback. A successful end fades it out and moves to the next
 * accepting flow in list order, while a failed end or running out of flows calls ExitMiniGame,
 * which saves question data, fades the whole object out and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// Persistent MiniGames components are instantiated as children of the MiniGame GO, and keep the same values through the whole minigame flow.
/// Flows components are instantiated as children of the MiniGame GO.
/// Each flow is shown in turn; when a flow ends successfully, the controller goes to the next flow that should be shown, or exits the minigame when none is left.
/// </summary>
public class MiniGameController : MonoBehaviour {

    #region datas components

    #region events

    /// <summary>
    /// Raised by MarkGameFinished with the score; being static, subscribers receive finishes from
    /// any controller instance.
    /// </summary>
    public static event System.Action<int> MiniGameFinished;

    #endregion

    #region non serialized properties

    public IMiniGameHeader Header
    {
        // Scans the instantiated persistent components on each access and returns the first one of
        // the requested type, or null when none matches or Initialize has not run yet; the
        // properties below work the same way.
        get { return _instantiatedPersistentComponents.Find(x => (x as IMiniGameHeader) != null) as IMiniGameHeader; }
    }

    public IMiniGameBackground Background
    {
        get { return _instantiatedPersistentComponents.Find(x => (x as IMiniGameBackground) != null) as IMiniGameBackground; }
    }

    public IMiniGameTimerUI Timer
    {
        get { return _instantiatedPersistentComponents.Find(x => (x as IMiniGameTimerUI) != null) as IMiniGameTimerUI; }
    }


    public StandardCloseButton CloseButton
    {
        get { return _instantiatedPersistentComponents.Find(x => (x as StandardCloseButton) != null) as StandardCloseButton; }
    }

    public IMiniGameFeedbackUI FeedbackDisplay
    {
        get { return _instantiatedPersistentComponents.Find(x => (x as IMiniGameFeedbackUI) != null) as IMiniGameFeedbackUI; }
    }

    public IMiniGameGameOverUI GameOverDisplay
    {
        get { return _instantiatedPersistentComponents.Find(x => (x as IMiniGameGameOverUI) != null) as IMiniGameGameOverUI; }
    }

    public PostGameCards PostGameCards
    {
        get { return _instantiatedPersistentComponents.Find(x => (x as PostGameCards) != null) as PostGameCards; }
    }

    public PostGameStandardButtons PostGameStandardButtons
    {
        get { return _instantiatedPersistentComponents.Find(x => (x as PostGameStandardButtons) != null) as PostGameStandardButtons; }
    }

    #endregion

    #region serialized properties

    /// <summary>
    /// Set by StartGame before Initialize, and handed to every flow and persistent component.
    /// </summary>
    public MiniGame MiniGameData;

    /// <summary>
    /// Rebuilt on every Initialize, so a restart runs with a new context; ExitMiniGame reads its
    /// SortedQuestions.
    /// </summary>
    public MiniGameContext Context;

    public List<GameObject> PersistentComponents;

    /// <summary>
    /// Each prefab needs a component implementing IMiniGameFlowComponent and a CanvasGroup on its
    /// main transform; list order is the order flows are tried.
    /// </summary>
    public List<GameObject> Flows;

    #endregion

    #region intern vars

    private List<IMiniGameUIComponent> _instantiatedPersistentComponents = new List<IMiniGameUIComponent>();

    private List<IMiniGameFlowComponent> _instantiatedFlows = new List<IMiniGameFlowComponent>();

    /// <summary>
    /// Set to null when a search for the next flow finds none that should be shown.
    /// </summary>
    private IMiniGameFlowComponent CurrentFlow;

    #endregion

    #endregion

    #region initialization

    public void Initialize(bool isGameRestart = false)
    {
        MiniGameManager.IsPlaying = true;
        CurrentFlow = null;

        // Built before the components are initialized, since each one receives it.
        Context = new MiniGameContext(this, MiniGameData);

        if (!isGameRestart) // only instantiate components if it's the game's first launch, not restart
        {
            foreach (GameObject flowPrefab in Flows)
            {
                GameObject flow = Instantiate(flowPrefab, transform);
                IMiniGameFlowComponent iFlow = flow.GetComponent<IMiniGameFlowComponent>();
                _instantiatedFlows.Add(iFlow);
            }

            foreach (GameObject persistentUIPrefab in PersistentComponents)
            {
                GameObject persistentUIGO = Instantiate(persistentUIPrefab, transform);
                IMiniGameUIComponent persistentUI = persistentUIGO.GetComponent<IMiniGameUIComponent>();

                persistentUI.Initialize(MiniGameData, Context);
                _instantiatedPersistentComponents.Add(persistentUI);
            }
        }
        else // on restart the existing components are hidden and reset instead of being instantiated again
        {
            foreach (IMiniGameFlowComponent inflow in _instantiatedFlows)
            {
                CanvasGroup flowgroup;
                flowgroup = inflow.MainTransform.GetComponent<CanvasGroup>();
                flowgroup.alpha = 0;
                flowgroup.blocksRaycasts = false;
                flowgroup.interactable = false;


                inflow.ResetAll();
            }

            foreach (IMiniGameUIComponent persistentUI in _instantiatedPersistentComponents)
            {
                persistentUI.Initialize(MiniGameData, Context);
            }
        }

        // Sibling index 0 makes the background the first child, so it is drawn behind the flows
        // and other UI.
        if (Background != null)
            (Background as IMiniGameUIComponent).MainTransform.SetSiblingIndex(0);



        // Runs on both first launch and restart, so every flow starts invisible and ignores input
        // until FadeFlow reveals it.
        foreach (IMiniGameFlowComponent flow in _instantiatedFlows)
        {
            flow.PreloadResources(MiniGameData, Context);

            CanvasGroup group;
            group = flow.MainTransform.GetComponent<CanvasGroup>();
            group.alpha = 0;
            group.blocksRaycasts = false;
            group.interactable = false;
        }

        StartFlow();
    }

    #endregion

    #region flows processing

    /// <summary>
    /// Picks the first flow in list order whose ShoulShowFlow returns true; with flows A, B and C
    /// where A declines, i goes from 0 to 1 and B is shown. Begin is called only after the fade-in
    /// finishes, with FlowEnded passed as its end callback.
    /// </summary>
    private void StartFlow()
    {
        int i = 0;
        CurrentFlow = _instantiatedFlows[i];
        while (!CurrentFlow.ShoulShowFlow(MiniGameData, Context))
        {
            i++;
            CurrentFlow = _instantiatedFlows[i];
        }
        CurrentFlow.FadeInStarted(MiniGameData, Context);
          
        StartCoroutine(FadeFlow(CurrentFlow, true, () => CurrentFlow.Begin(MiniGameData, Context, FlowEnded)));
    }

    private void FlowEnded(bool successfulEnd)
    {
        if (successfulEnd)
        {
            // For a current flow at index 1 of 3 flows this gives 2, which is below the count, so
            // the flow at 2 is tried next.
            int nextFlowIndex = _instantiatedFlows.IndexOf(CurrentFlow) + 1;

            if (_instantiatedFlows.Count > (nextFlowIndex))
            {                
                // The search for the next flow runs only after the current flow has fully faded
                // out and received FadeOutEnded; flows that decline are skipped, and if none
                // accepts, CurrentFlow becomes null and the minigame exits.
                StartCoroutine(FadeFlow(CurrentFlow, false, () => { CurrentFlow.FadeOutEnded(MiniGameData, Context); CurrentFlow = _instantiatedFlows[nextFlowIndex];
                    while (!CurrentFlow.ShoulShowFlow(MiniGameData, Context))
                    {
                        nextFlowIndex++;
                        if (nextFlowIndex < _instantiatedFlows.Count)
                            CurrentFlow = _instantiatedFlows[nextFlowIndex];
                        else
                        {
                            CurrentFlow = null;
                            break;
                        }
                    }
                if (CurrentFlow != null)
                    {
                        // Reset before fading in, so a flow reached again starts from its reset
                        // state.
                        CurrentFlow.ResetAll();
                        CurrentFlow.FadeInStarted(MiniGameData, Context);
                        StartCoroutine(FadeFlow(CurrentFlow, true, () => CurrentFlow.Begin(MiniGameData, Context, FlowEnded)));
                    }
                    else
                        ExitMiniGame();
                }));               
            }
            else //if there's no more flow, then we exit
            {
                ExitMiniGame();
            }
        }
        else
        {
            // An unsuccessful end exits immediately without trying later flows.
            ExitMiniGame();
        }
    }


    /// <summary>
    /// Fades over 0.3 seconds of accumulated time, with each frame's deltaTime capped at 0.03, so a
    /// 0.1 second frame advances only 0.03 and the fade spans at least 10 frames. Showing sets
    /// alpha to 1 - timer / 0.3, for example 0.5 when timer is 0.15. Input is enabled before a
    /// fade-in starts but disabled only after a fade-out ends.
    /// </summary>
    IEnumerator FadeFlow(IMiniGameFlowComponent flow, bool toVisible, System.Action doneAction = null)
    {
        CanvasGroup group = flow.MainTransform.GetComponent<CanvasGroup>();

        if(toVisible)
        {
            group.gameObject.SetActive(true); // dirty
            group.blocksRaycasts = true;
            group.interactable = true;
        }
       


        #region fade
        float timer = 0.3f;

        while (timer > 0)
        {
            timer -= Mathf.Clamp(Time.deltaTime, 0, 0.03f);

            group.alpha = (toVisible ? 1 - timer / 0.3f : timer / 0.3f);

            yield return null;
        }

        if(!toVisible)
        {
            group.blocksRaycasts = false;
            group.interactable = false; 
        }
        #endregion

        if (doneAction != null)
            doneAction();
        yield return null;
    }

    /// <summary>
    /// Questions are saved before the fade-out coroutine starts, because the object is destroyed at
    /// its end.
    /// </summary>
    public void ExitMiniGame()
    {
        //Make sure that we save the data of the questions
        Singleton<MiniGameManager>.Instance.SaveQuestionsForMiniGame(MiniGameData, Context.SortedQuestions);

        DebugManager.Log("Exit minigame !");
        StartCoroutine(ExitGame());       
    }

    /// <summary>
    /// Resets all flows and persistent components, then reruns Initialize in restart mode, which
    /// reuses the existing children instead of instantiating new ones.
    /// </summary>
    public void RestartMiniGame()
    {
        DebugManager.Log("Restart minigame !");
        foreach (IMiniGameFlowComponent flow in _instantiatedFlows)
            flow.ResetAll();

        foreach (IMiniGameUIComponent ui in _instantiatedPersistentComponents)
            ui.ResetAll();

        Initialize(isGameRestart: true);

    }


    /// <summary>
    /// Uses the same capped 0.3 second timing on the controller's own CanvasGroup, then clears
    /// IsPlaying and destroys this object along with its children.
    /// </summary>
    IEnumerator ExitGame()
    {
        CanvasGroup group = GetComponent<CanvasGroup>();

        #region fade
        float timer = 0.3f;

        while (timer > 0)
        {
            timer -= Mathf.Clamp(Time.deltaTime, 0, 0.03f);

            group.alpha = (timer / 0.3f);

            yield return null;
        }
        #endregion

        MiniGameManager.IsPlaying = false;

        Destroy(gameObject);
    }

    #endregion


    #region other

    /// <summary>
    /// GetQuizExtras&lt;ClubQuizExtras&gt;() must return a value here, because its sponsor and
    /// background URLs are read directly and copied onto the game data before Initialize runs.
    /// </summary>
    public void StartGame(MiniGame game)
    {
        VelravelQuizExtras velravelQuizExtras = game.GetQuizExtras<VelravelQuizExtras>();
        ClubQuizExtras clubQuizExtras = game.GetQuizExtras<ClubQuizExtras>();

        MiniGameData = game;
        MiniGameData.SponsorImageUrlFull = MiniGameData.GetQuizExtras<ClubQuizExtras>().SponsorImageURLFull;
        MiniGameData.BackGroundImageURLFull = MiniGameData.GetQuizExtras<ClubQuizExtras>().BackgroundImageURLFull;

        // The logged screen name is built from the game type, for example MiniGame_ followed by
        // the enum name.
        Singleton<AnalyticsManager>.Instance.LogScreen("MiniGame_" + game.GameTypeEnum.ToString());

        Initialize();
    }

    /// <summary>
    /// Logs quiz completion for the game held in Context, then raises MiniGameFinished if anything
    /// is subscribed; it does not exit the minigame.
    /// </summary>
    public void MarkGameFinished(int score)
    {
		Think.Analytics.AnalyticsLogger.QuizComplete(Context.Game.Id, Context.Game.GameTypeEnum, Context.Game.GameTypeEnum);

        if(MiniGameFinished != null)
        {
            MiniGameFinished(score);  
        }
    }

    #endregion
}
