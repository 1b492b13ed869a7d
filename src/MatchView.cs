/*
 * Runs the client side of a match screen: it reacts to state changes pushed by MatchManager, turns
 * the local player's drag into a move, and reports readiness back so both clients advance
 * together. Initialize subscribes to the manager, drag, question, highlight and ball events, then
 * starts the court; once the court calls back, DelayedStart reports ready for Moving. Readiness
 * then cycles: the ball's pre-move animation reports Moving, the highlight's pre-answer animation
 * reports Answering, and a fully answered question reports Choosing. The static PossessionTimeLeft
 * counts down in Update and forces a fumble move at zero. Finished or Forfeited starts a one-time
 * end sequence that updates per-opponent statistics and opens the post-match page.
 */
using System;
using System.Collections;
using System.Linq;
using Think.Data.Models;
using Think.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class MatchView : BaseView
{
    #region events
    public static Action MatchEnded;
    /// <summary>
    /// Raised from OnDisable after the match panels are hidden, unless the application is quitting.
    /// </summary>
    public static Action MatchViewDisabled;
    /// <summary>
    /// Re-raised from MatchManager.MoveCreated so other components can listen on the view instead
    /// of the manager.
    /// </summary>
    public static event Action MoveCreated;
    public static event Action OpponentMoveCreated;

    #endregion

    #region variables
    /// <summary>
    /// UpdateView sets this from its argument, but Initialize then overwrites it with
    /// CurrentMatch.Id.
    /// </summary>
    static Guid _matchId;

    public MatchViewActionIndicators ActionIndicator;
    public MatchTimerBarUI TimerBar;
    public PrecisionBarUI PrecisionMeter;
    public MatchHighlight2 MyMatchHighlight;
    public FeedbackOverlay MyFeedbackOverlay;
    public MatchMoveEval MyMatchMoveEval;
    public QuestionOverlay MyQuestionOverlay;
    public MatchViewDragPanel MyMatchViewDragPanel;
    public GameObject HeaderContent;

    public float PlayerReleaseWaitTime = 2;
    /// <summary>
    /// Makes sure the end sequence runs once even if both Finished and Forfeited arrive; Initialize
    /// resets it for the next match.
    /// </summary>
    bool _isMatchEnding = false;
    bool _feedbackDone = false;
    bool _canMove = false;
    public GameObject MissionComponent;

    #region clientstate stuff
    public static event Action MatchStateUpdated;
    /// <summary>
    /// Gates the possession countdown in Update. It stays false from entering Moving until
    /// GoToMoving finishes, and becomes false again once a drag ends or a fumble is created.
    /// </summary>
    public bool CanMove
    {
        get { return _canMove; }
        private set
        {
            _canMove = value;
        }
    }

    public static ClientState CurrentClientState
    {
        get { return MatchManager.MyClientState; }
    }

    public static ClientState CurrentClientStateOpp
    {
        get { return MatchManager.OppClientState; }
    }

    public static Match CurrentMatch
    {
        get { return MatchManager.CurrentMatch; }
    }

    /// <summary>
    /// Seconds left in the current possession, shared statically. It is reset to PossessionTimeMax
    /// on entering Moving, on receiving a lifeline, in GoToMoving and in Initialize, and set to 0
    /// when the match ends.
    /// </summary>
    public static float PossessionTimeLeft = 10;
    public static float PossessionTimeMax = 10;

    /// <summary>
    /// A non-null value means this client already has a move this turn; Update and the drag
    /// handlers use it to avoid creating a second one.
    /// </summary>
    public static Move MoveToBeSubmitted
    {
        get { return MatchManager.Instance.MoveToBeSubmitted; }
    }

    public static Move LatestMove
    {
        get { return CurrentMatch == null ? null : CurrentMatch.LatestMove; }
    }
    public static bool IsMyTurn
    {
        get
        {
            // False when there is no match or nobody is in possession; otherwise it compares the
            // possessing player's UserId with the local user.
            return CurrentMatch != null && CurrentMatch.InPossession != null ? CurrentMatch.InPossession.UserId == UserManager.MyUserId : false;
        }
    }
    public static bool IsTutorialMatch
    {
        get { return MatchManager.Instance.IsTutorialMatch; }
    }
    #endregion

    #region lifelines
    public static event Action<LifelineState> LifelineGotten;
    public static event Action<LifelineState> OpponentLifelineGotten;
    public static event Action<LifelineState> LifelineUsed;
    public static event Action<LifelineState> OpponentLifelineUsed;
    #endregion
    #endregion

    #region monobehaviour
    /// <summary>
    /// Unsubscribes and hides the match panels so a disabled view stops reacting to match events;
    /// all of this is skipped while the application is quitting.
    /// </summary>
    void OnDisable()
    {
        if (!AppStateManager.ApplicationIsQuitting)
        {
            AssignEventListeners(false);
            MyMatchHighlight.gameObject.SetActive(false);
            GameCourtManager.Instance.SetCourtActive(false);
            MyQuestionOverlay.gameObject.SetActive(false);
            MyMatchViewDragPanel.gameObject.SetActive(false);
            PrecisionMeter.gameObject.SetActive(false);
            if (MatchViewDisabled != null)
                MatchViewDisabled();
        }
    }

    public override void DisableView()
    {
        // Resets both profile images so the next match does not briefly show the previous players'
        // pictures.
        MyMatchHighlight.ProfileHome.texture = ImageManager.Instance.placeholderTexture;
        MyMatchHighlight.ProfileAway.texture = ImageManager.Instance.placeholderTexture;
        base.DisableView();
    }

    /// <summary>
    /// Tracks whether the handlers are attached. A repeated attach or detach returns early, so no
    /// handler is ever added twice, which with C# multicast events would run it twice per event.
    /// </summary>
    bool listenersAssigned = false;
    void AssignEventListeners(bool attach)
    {
        if (attach == listenersAssigned) return;
        listenersAssigned = attach;

        if (listenersAssigned)
        {
            PlayerDrag.PlayerDragStarted += OnPlayerDrag_Started;
            PlayerDrag.PlayerDragEnded += OnPlayerDrag_DragEnded;
            PlayerDrag.TargetChanged += OnPlayerDrag_TargetChanged;
            PlayerDrag.DeSelectE += OnPlayerDrag_Deselect;
            QuestionOverlay.QuestionFullyAnswered += OnQuestionFullyAnswered;
            QuestionOverlay.QuestionOverlayOut += OnQuestionOverlayOut;

            MatchHighlight2.PreAnswerDone += OnMatchHighlight_AnimPreAnswerDone;
            MatchHighlight2.PostMoveDone += OnMathHighlight2_PostMoveDone;
            MatchHighlight2.PreMoveDone += OnMathHighlight2_PreMoveDone;

            BallController.DonePreMove += OnBallController_PreMoveDone;
            BallController.DoneAnimatingMove += BallController_Done;
            BallController.DoneAnimatingGoal += BallController_Done;

            MatchManager.MoveSubmitted += OnMoveSubmitted;
            MatchManager.OpponentMoveSubmitted += OnOpponentMoveSubmitted;
            MatchManager.ForfeitedMatch += OnForfeit;
            MatchManager.MatchStopped += OnMatchStopped;
            MatchManager.MatchStateUpdated += OnMatchStateUpdated;
            MatchManager.OpponentPlayerDrag += OnOpponentPlayerDrag;
            PlayerDrag.OpponentPlayerDragSelect += OnOpponentDragSelection;
            PlayerDrag.OpponentPlayerDragDeselect += OnOpponentDragDeselection;

            MatchManager.MoveCreated += OnMoveCreated;
            MatchManager.OpponentMoveCreated += OnOpponentMoveCreated;

            MatchManager.LifelineGotten += OnLifelineGotten;
            MatchManager.OpponentLifelineGotten += OnOpponentLifelineGotten;
            MatchManager.LifelineUsed += OnLifelineUsed;
            MatchManager.OpponentLifelineUsed += OnOpponentLifelineUsed;

            PageController.OnCloseAllPages += PageController_OnCloseAllPages;


        }
        else
        {
            PlayerDrag.PlayerDragStarted -= OnPlayerDrag_Started;
            PlayerDrag.PlayerDragEnded -= OnPlayerDrag_DragEnded;
            PlayerDrag.TargetChanged -= OnPlayerDrag_TargetChanged;
            PlayerDrag.DeSelectE -= OnPlayerDrag_Deselect;

            MatchManager.MoveSubmitted -= OnMoveSubmitted;
            MatchManager.OpponentMoveSubmitted -= OnOpponentMoveSubmitted;
            MatchManager.ForfeitedMatch -= OnForfeit;
            MatchManager.MatchStopped -= OnMatchStopped;
            MatchManager.MatchStateUpdated -= OnMatchStateUpdated;
            MatchManager.OpponentPlayerDrag -= OnOpponentPlayerDrag;
            PlayerDrag.OpponentPlayerDragSelect -= OnOpponentDragSelection;
            PlayerDrag.OpponentPlayerDragDeselect -= OnOpponentDragDeselection;
            MatchManager.LifelineGotten -= OnLifelineGotten;
            MatchManager.OpponentLifelineGotten -= OnOpponentLifelineGotten;
            MatchManager.LifelineUsed -= OnLifelineUsed;
            MatchManager.OpponentLifelineUsed -= OnOpponentLifelineUsed;

            QuestionOverlay.QuestionFullyAnswered -= OnQuestionFullyAnswered;
            QuestionOverlay.QuestionOverlayOut -= OnQuestionOverlayOut;

            MatchHighlight2.PreAnswerDone -= OnMatchHighlight_AnimPreAnswerDone;
            MatchHighlight2.PostMoveDone -= OnMathHighlight2_PostMoveDone;
            MatchHighlight2.PreMoveDone -= OnMathHighlight2_PreMoveDone;

            MatchManager.MoveCreated -= OnMoveCreated;
            MatchManager.OpponentMoveCreated -= OnOpponentMoveCreated;

            BallController.DonePreMove -= OnBallController_PreMoveDone;
            BallController.DoneAnimatingMove -= BallController_Done;
            BallController.DoneAnimatingGoal -= BallController_Done;
            PageController.OnCloseAllPages -= PageController_OnCloseAllPages;
        }
    }

    void Update()
    {
        // The countdown only runs in the local Moving state and while the highlight is not
        // animating.
        if (MatchManager.MyClientState == ClientState.Moving && !MyMatchHighlight.IsAnimating)
        {
            // Time has run out on this client's turn with no move yet, so a fumble move is created
            // in place of a real one.
            if (PossessionTimeLeft <= 0 && MatchManager.IsMyTurn && MatchManager.Instance.MoveToBeSubmitted == null)
            {
                CanMove = false;
                MyMatchMoveEval.CreateFumbleMove();
            }
            else
            {
                if (MatchManager.Instance.MoveToBeSubmitted == null && CanMove)
                {
                    // This branch does not check whose turn it is, so the timer also runs during
                    // the opponent's possession. The clamp stops it at 0: with 0.01 left and a
                    // deltaTime of 0.02 it becomes 0, and the fumble branch runs on a later frame.
                    PossessionTimeLeft = Mathf.Clamp(PossessionTimeLeft - MatchTime.deltaTime, 0, PossessionTimeMax);
                }
            }
        }
    }
    #endregion

    #region eventhandling

    #region receive move/signal
    void OnOpponentPlayerDrag(Vector3 obj)
    {
        GameCourtManager.Instance.UpdateOpponentDrag(obj);
    }
    /// <summary>
    /// Guid.Empty means the opponent has no target, so the meter starts with a null target; an
    /// unknown id also gives null through FirstOrDefault.
    /// </summary>
    void OnOpponentDragSelection(Guid playerId)
    {
        Player target = null;
        if (playerId != Guid.Empty)
            target = MatchManager.CurrentMatch.Players.FirstOrDefault(x => x.Id == playerId);

        PrecisionMeter.gameObject.SetActive(true);
        PrecisionMeter.StartSlider(CurrentMatch.InPossession, target);
    }
    void OnOpponentDragDeselection()
    {
        // The opponent's deselect only hides the meter while this client has no pending move, so a
        // meter that is part of a move already created is left alone.
        if (MatchManager.Instance.MoveToBeSubmitted == null)
        {
            PrecisionMeter.GetPrecisionValue(true);
            PrecisionMeter.gameObject.SetActive(false);
        }
    }
    #endregion
    #region FROM MANAGER EVENTS

    void OnForfeit(Guid forfeiterId)
    {
    }

    void OnMoveSubmitted()
    {
    }

    void OnOpponentMoveSubmitted()
    {
    }

    void OnMoveCreated()
    {
        if (MoveCreated != null)
            MoveCreated();
    }
    void OnOpponentMoveCreated()
    {
        if (OpponentMoveCreated != null)
            OpponentMoveCreated();
    }
    /// <summary>
    /// The pre-answer highlight animation has finished, so this client reports it is ready for the
    /// Answering state.
    /// </summary>
    void OnMatchHighlight_AnimPreAnswerDone() { SubmitReadyness(ClientState.Answering);}

    public void OnMatchStopped()
    {
        // Leaves the match for the scroller views listed here, with ScrollerProfile passed as the
        // extra default argument.
        NavigationManager.Instance.ShowLastViewOfTypes(new Views[]{ Views.ScrollerProfile, Views.ScrollerQuiz,Views.ScrollerSearch,Views.ScrollerNotifications,Views.ScrollerNews, Views.ScrollerMiniGames }, Views.ScrollerProfile);
    }
    #endregion

    #region view events
    void OnPlayerDrag_TargetChanged(Player target)
    {
        // Drag targets only matter in Moving; the meter then restarts for the path from the player
        // in possession to the new target.
        if (CurrentClientState != ClientState.Moving) return;

        PrecisionMeter.gameObject.SetActive(true);
        PrecisionMeter.StartSlider(CurrentMatch.InPossession, target);
    }
    void OnPlayerDrag_Deselect()
    {
        if (CurrentClientState != ClientState.Moving)
            return;

        if (PrecisionMeter.gameObject.activeInHierarchy)
            PrecisionMeter.gameObject.SetActive(false);
    }
    /// <summary>
    /// Ends the local drag. CanMove is cleared first so Update stops counting down, and court drag
    /// is turned off so a second drag cannot start while the move is being created.
    /// </summary>
    void OnPlayerDrag_DragEnded(Player to)
    {
        if (CurrentClientState != ClientState.Moving)
        {
            DebugManager.Log("MatchView:PlayerDrag_PlayerDragEnded() we cannot create a new move when not in the 'Moving' state");
            return;
        }

        CanMove = false;

        GameCourtManager.Instance.EnableCourtDrag(false);

        // The precision is read before the checks below, so the meter value is used up even when
        // no move gets created.
        float preci = PrecisionMeter.GetPrecisionValue(true);
        if (!MatchManager.CurrentMatch.IsFinished && MatchManager.Instance.MoveToBeSubmitted == null)
        {
            // The move records the dragged-to player, the precision and the current match minute
            // from the timer bar.
            MatchManager.Instance.CreateMove(to,preci, MatchTimerBarUI.GetCurrentMinute(),false);
        }
        else
        {
            DebugManager.Log("MatchView:PlayerDrag_PlayerDragEnded(): Could not create new move because the match is over or because another move has already been created");
        }
    }
    /// <summary>
    /// Hides the meter when a drag begins; OnPlayerDrag_TargetChanged shows it again once a target
    /// is picked.
    /// </summary>
    void OnPlayerDrag_Started()
    {
        if (CurrentClientState == ClientState.Moving)
            PrecisionMeter.gameObject.SetActive(false);
    }
    void OnMatchStateUpdated()
    {
        DebugManager.Log("MatchState Updated: " + CurrentClientState.ToString());

        // The drag panel is turned on for every state, and the Answering, Choosing, Finished and
        // Forfeited branches then turn it off again.
        MyMatchViewDragPanel.gameObject.SetActive(true);
        switch (CurrentClientState)
        {
            case ClientState.Moving:
                // Drag stays off and CanMove stays false until GoToMoving has waited for the court
                // to be ready.
                GameCourtManager.Instance.EnableCourtDrag(false);
                PossessionTimeLeft = PossessionTimeMax;
                CanMove = false;
                StartCoroutine(GoToMoving());
                break;
            case ClientState.Answering:
                GameCourtManager.Instance.EnableCourtDrag(false);

                PrecisionMeter.gameObject.SetActive(false);
                MyMatchViewDragPanel.gameObject.SetActive(false);
                BackgroundController.Instance.GoUp(true);
                break;
            case ClientState.Choosing:
                MyMatchViewDragPanel.gameObject.SetActive(false);

                // LifelineHelper picks who receives a lifeline from the latest move and the move
                // count. Empty means nobody, and the manager is told at once. If it is the local
                // user, a random lifeline is rolled, or null is sent when none is granted. If it
                // is the opponent, nothing is sent from here.
                Guid newLifelineReceiver = LifelineHelper.NewLifelineReceiver(CurrentMatch.LatestMove, CurrentMatch.Moves.Count);
                if (newLifelineReceiver == Guid.Empty)
                {
                    MatchManager.Instance.ReceivedNoLifeline();
                }
                else
                    if (newLifelineReceiver == UserManager.MyUserId)
                    {
                        bool newLifeline = LifelineHelper.GetNewLifeline(UserManager.MyUserId);
                        PossessionTimeLeft = PossessionTimeMax;
                        if (newLifeline)
                        {
                            Lifeline newll = LifelineManager.Instance.GetLifelineRandomForUser(UserManager.MyUserId);
                            MatchManager.Instance.ReceivedLifeline(newll);
                        }
                        else
                        {
                            MatchManager.Instance.ReceivedLifeline(null);
                        }
                    }
                break;
            case ClientState.Waiting:
            case ClientState.Ready:
            case ClientState.Reconnecting:
            case ClientState.Bot:
                break;
            case ClientState.Forfeited:
            case ClientState.Finished:
                // == endmatch sequence begins
                if (!_isMatchEnding)
                {
                    _isMatchEnding = true;
                    // The confetti burst is shown only on this client while it is currently
                    // winning.
                    if (MatchManager.Instance.CurrentlyWinning)
                    {
                        ConfettiController.Instance.DoConfettiBurst(10);
                    }
                    BackgroundController.Instance.GoUp(false);
                    GameCourtManager.Instance.UpdateCourt();
                    PossessionTimeLeft = 0;
                    MyMatchViewDragPanel.gameObject.SetActive(false);
                    EndMatch(false);
                }
                break;
        }
        // Listeners of the view's own MatchStateUpdated are notified after every state, including
        // the states that do nothing here, such as Waiting or Bot.
        if (MatchStateUpdated != null)
            MatchStateUpdated();
    }
    #endregion

    #region question events
    void OnQuestionFullyAnswered()
    {
        // A fully answered question moves readiness on to Choosing, where lifelines are handed
        // out.
        SubmitReadyness(ClientState.Choosing);
    }
    void OnQuestionOverlayOut()
    {
        BackgroundController.Instance.GoUp(false);
    }
    #endregion

    #region animation events
    void OnMathHighlight2_PostMoveDone()
    {
    }
    void OnMathHighlight2_PreMoveDone()
    {
    }
    #endregion

    #region ball animation events
    void OnBallController_PreMoveDone()
    {
        // The ball's pre-move animation has finished, so this client reports it is ready for the
        // next Moving state.
        SubmitReadyness(ClientState.Moving);
    }
    void BallController_Done()
    {
    }
    #endregion

    #endregion


    IEnumerator GoToMoving()
    {
        // A testing override for possession. The home player is used only when the user flag is
        // set and the bot flag is not; otherwise the away player at the forced position gets the
        // ball.
        if (Singleton<MatchTesting>.Instance.DoForcePossession)
        {
            bool user = Singleton<MatchTesting>.Instance.ForcePossessionUser && !Singleton<MatchTesting>.Instance.ForcePossessionBot;
            Position pos = Singleton<MatchTesting>.Instance.ForcedPossessionPosition;
            MatchManager.CurrentMatch.State.InPossession = user ?
                MatchManager.CurrentMatch.HomePlayers.FirstOrDefault(x => x.Position == pos).Id :
                MatchManager.CurrentMatch.AwayPlayers.FirstOrDefault(x => x.Position == pos).Id;
        }

        // Waits frame by frame until the court is initialized, then resets the timer so the time
        // spent waiting is not charged to the possession.
        while (!GameCourtManager.Instance.IsInitialized)
        {
            yield return null;
        }
        PossessionTimeLeft = PossessionTimeMax;
        GameCourtManager.Instance.UpdateCourt();

        if (MatchManager.IsMyTurn)
        {
            GameCourtManager.Instance.EnableCourtDrag(true);
        }
        else
        {
            PrecisionMeter.gameObject.SetActive(false);
            GameCourtManager.Instance.EnableCourtDrag(false);
        }

        // CanMove becomes true on both sides, so the timer runs for everyone, but only the
        // possessing client has court drag enabled.
        CanMove = true;
    }

    public override void UpdateView(Guid? id = null)
    {
        _matchId = id.HasValue ? id.Value : Guid.Empty;
        Initialize();
    }
    void PageController_OnCloseAllPages()
    {
        TransitionManager.Instance.GoMatchToScroller();
    }
    void Initialize()
    {
        DebugManager.Log("MatchView:Initialize()");
        // Resets the view for a new match. Listeners are attached before the court starts so that
        // no state event raised during setup is missed.
        MissionComponent.SetActive(false);

        AssignEventListeners(true);

        // The header is made visible and usable again because FadeOutHeader left its alpha near 0
        // at the end of the previous match.
        HeaderContent.GetComponent<CanvasGroup>().alpha = 1;
        HeaderContent.GetComponent<CanvasGroup>().blocksRaycasts = true;
        HeaderContent.GetComponent<CanvasGroup>().interactable = true;
        ActionIndicator.Init(false);
        _feedbackDone = false;
        _isMatchEnding = false;

        PossessionTimeLeft = PossessionTimeMax;
        // CurrentMatch must already be set at this point, because its Id, CategoryId and court
        // setup are read directly.
        _matchId = CurrentMatch.Id;
        ConfettiController.Instance.Init(CurrentMatch.Id);
        AnalyticsLogger.LogMatchStarted(MatchManager.CurrentMatch.CategoryId);
        // DelayedStart runs only when the court reports that initialization has finished.
        GameCourtManager.Instance.InitializeMatch(() => StartCoroutine(DelayedStart()));
    }
    IEnumerator DelayedStart()
    {

        // Enables the highlight, waits half a second, then reports the first readiness for Moving
        // and marks the view's content as loaded.
        MyMatchHighlight.gameObject.SetActive(true); // the match was set to not active when the script was disabled *by default*
        yield return new WaitForSeconds(0.5f);

        DebugManager.Log("MatchView submitting the initial state, ClientState.Moving");
        SubmitReadyness(ClientState.Moving);
        ContentLoaded();

        yield return null;
    }


    /// <summary>
    /// Hides the question overlay and the meter and ends the court match before the timed end
    /// sequence starts. Passing true skips the 1.5 second pause in EndMatch_CR.
    /// </summary>
    void EndMatch(bool imidiate)
    {
        DebugManager.Log("MatchView:EndMatch() the match is ending quite soon..");

        MyQuestionOverlay.gameObject.SetActive(false);
        PrecisionMeter.gameObject.SetActive(false);
        GameCourtManager.Instance.EndMatch();

        StartCoroutine(EndMatch_CR(imidiate));
    }

    void WhenFeedbackDone(bool feedbackSubmitted)
    {
        _feedbackDone = true;
    }

    /// <summary>
    /// Set by SetMatchHighlightDone when the highlight's finish animation is reported; EndMatch_CR
    /// polls it.
    /// </summary>
    bool endmatch_cr_matchhighlightdone = false;
    IEnumerator EndMatch_CR(bool imidiate)
    {
        AnalyticsLogger.LogMatchEnded(MatchManager.CurrentMatch.CategoryId, MatchManager.CurrentMatch.Moves.Count);
        AnalyticsLogger.LogExperimentMatchPlayed(MatchManager.IsPlayingRandom ? AnalyticsKeys.LabelExperiment.Random : AnalyticsKeys.LabelExperiment.NeverSolved);
        StartCoroutine(FadeOutHeader());
        endmatch_cr_matchhighlightdone = false;
        // The handler is subscribed before any waiting, so a finish animation that completes early
        // is still caught.
        MatchHighlight2.FinishAnimDone += SetMatchHighlightDone;
        if (!imidiate) yield return new WaitForSeconds(1.5f);
        MyQuestionOverlay.gameObject.SetActive(false);
        BackgroundController.Instance.GoUp(false);
        // Waits for the highlight for at most 10 seconds of match time: starting at a time of 100,
        // the loop gives up at 110 even if no finish was reported.
        float skipTimer = MatchTime.time + 10;
        while (!endmatch_cr_matchhighlightdone && skipTimer > MatchTime.time)
        {
            yield return null;
        }

        // The opponent is whichever of Home and Away is not the current user.
        Guid opponent = MatchManager.CurrentMatch.HomeId == UserManager.Instance.CurrentUser.Id ? MatchManager.CurrentMatch.AwayId : MatchManager.CurrentMatch.HomeId;
        // Statistics and the opponents list are created on demand. A fraction for this opponent is
        // looked up or added, so each opponent keeps one entry that IncrementStats updates with
        // this match.
        if (UserManager.Instance.CurrentUser.Statistics == null)
        {
            UserManager.Instance.CurrentUser.Statistics = new Statistics();
        }

        if (UserManager.Instance.CurrentUser.Statistics.Opponents == null)
        {
            UserManager.Instance.CurrentUser.Statistics.Opponents = new System.Collections.Generic.List<StatisticsFraction>();
        }
        StatisticsFraction stats = UserManager.Instance.CurrentUser.Statistics.Opponents.Find(x => x.AssociatedId == opponent);
        if (stats == null)
        {
            stats = new StatisticsFraction
            {
                UserId = UserManager.Instance.CurrentUser.Id,
                AssociatedId = opponent,
                FractionType = StatisticsType.USER
            };
            UserManager.Instance.CurrentUser.Statistics.Opponents.Add(stats);
        }
        stats.IncrementStats(MatchManager.CurrentMatch);
        GameCourtManager.Instance.HideCourt();
        MyMatchHighlight.gameObject.SetActive(false);
        BackgroundController.Instance.GoUp(false);
        // Waits one second after hiding the court and highlight, then opens the post-match page
        // with the match result.
        yield return new WaitForSeconds(1);
        PageController.Instance.ShowPostMatchPage(MatchManager.CurrentMatchResult, true, false);
        yield return null;
    }
    /// <summary>
    /// Unsubscribes itself so it runs once per end sequence; if the 10 second timeout won, it stays
    /// subscribed until the next finish event.
    /// </summary>
    void SetMatchHighlightDone()
    {
        MatchHighlight2.FinishAnimDone -= SetMatchHighlightDone;
        endmatch_cr_matchhighlightdone = true;
    }

    /// <summary>
    /// Fades the header linearly over 0.25 seconds of match time; after 0.1 seconds the alpha is
    /// 0.15 / 0.25 = 0.6.
    /// </summary>
    IEnumerator FadeOutHeader()
    {
        CanvasGroup headerCgroup = HeaderContent.GetComponent<CanvasGroup>();
        float timer = .25f;
        float timerMax = timer;
        while (timer > 0)
        {
            timer -= MatchTime.deltaTime;
            headerCgroup.alpha = timer / timerMax;
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// The lifeline relays log a null state or an empty LifelineId but still forward the value, so
    /// their subscribers receive nulls as well.
    /// </summary>
    void OnOpponentLifelineGotten(LifelineState lifelinestate)
    {
        if (lifelinestate == null) DebugManager.Log("MatchView:OnOpponentLifelineGotten() lifelinestate is null");
        else
            if (lifelinestate.LifelineId == Guid.Empty) DebugManager.Log("MatchView:OnOpponentLifelineGotten() lifelinestate.LifelineId is empty");
        if (OpponentLifelineGotten != null) OpponentLifelineGotten(lifelinestate);
    }
    void OnLifelineGotten(LifelineState lifelinestate)
    {
        if (lifelinestate == null) DebugManager.Log("MatchView:OnLifelineGotten() lifelinestate is null");
        else
            if (lifelinestate.LifelineId == Guid.Empty) DebugManager.Log("MatchView:OnLifelineGotten() lifelinestate.LifelineId is empty");

        if (LifelineGotten != null) LifelineGotten(lifelinestate);
    }
    void OnOpponentLifelineUsed(LifelineState lifelinestate)
    {
        if (lifelinestate == null) DebugManager.Log("MatchView:OnOpponentLifelineUsed() lifelinestate is null");
        else
            if (lifelinestate.LifelineId == Guid.Empty) DebugManager.Log("MatchView:OnOpponentLifelineUsed() lifelinestate.LifelineId is empty");
        if (OpponentLifelineUsed != null)
            OpponentLifelineUsed(lifelinestate);
    }
    void OnLifelineUsed(LifelineState lifelinestate)
    {
        if (lifelinestate == null) DebugManager.Log("MatchView:OnLifelineUsed() lifelinestate is null");
        else
            if (lifelinestate.LifelineId == Guid.Empty) DebugManager.Log("MatchView:OnLifelineUsed() lifelinestate.LifelineId is empty");

        if (LifelineUsed != null)
            LifelineUsed(lifelinestate);
    }

    /// <summary>
    /// Readiness is only sent while a match exists and neither side is Finished or Forfeited, so
    /// animation callbacks that arrive after the end do not push the match forward again.
    /// </summary>
    void SubmitReadyness(ClientState readyFor)
    {
        if (CurrentMatch != null && CurrentClientState != ClientState.Finished && CurrentClientStateOpp != ClientState.Finished && CurrentClientState != ClientState.Forfeited && CurrentClientStateOpp != ClientState.Forfeited)
        {
            MatchManager.Instance.SubmitReadyFor(readyFor);
        }
    }

    /// <summary>
    /// Closes all pages, waits 0.05 seconds, then always reports true through the callback, if one
    /// was given.
    /// </summary>
    public override void IsReadyForHiding(Action<bool> callback = null)
    {
        StartCoroutine(CR_IsReadyForHiding(callback));
    }
    IEnumerator CR_IsReadyForHiding(Action<bool> whenReady = null)
    {
        PageController.Instance.CloseAllPages();
        yield return new WaitForSeconds(.05f);
        if (whenReady != null)
            whenReady(true);
    }


   
}
