using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Think.Analytics;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// The match state machine. Asks the server for a match (a random opponent, the tutorial match or
/// a friend's challenge), shows its preview, and plays it: the client states of both sides, the
/// move in play with its answers, the lifelines, forfeits and the server's result. A match whose
/// away side is ClientState.Bot is played against MatchBot; any other against the other user
/// through MatchProxy and its pushes.
/// </summary>
public class MatchManager : Singleton<MatchManager>
{
    const string SAVED_RESULTS_KEY = "SavedMatchResults";

    #region events
    public static event Action MoveSubmitted;
    public static event Action OpponentMoveSubmitted;
    public static event Action MatchStopped;
    public static event Action MatchStateUpdated;
    public static event Action MoveCreated;
    public static event Action OpponentMoveCreated;
    public static event Action MatchCanceled;
    public static event Action<Guid> ForfeitedMatch;
    public static event Action<Vector3> OpponentPlayerDrag;
    public static event Action<LifelineState> LifelineGotten;
    public static event Action<LifelineState> OpponentLifelineGotten;
    public static event Action<LifelineState> LifelineUsed;
    public static event Action<LifelineState> OpponentLifelineUsed;
    public static event Action<Guid> ChallengeCancelled;
    #endregion

    #region state
    public static Match CurrentMatch { get; private set; }
    public static MatchResult CurrentMatchResult { get; private set; }
    public static bool IsPlayingRandom { get; private set; }
    public static ClientState MyClientState { get; private set; }
    public static ClientState OppClientState { get; private set; }

    public static bool IsMyTurn
    {
        get { return CurrentMatch != null && CurrentMatch.InPossession != null && CurrentMatch.InPossession.UserId == UserManager.MyUserId; }
    }

    public static Guid OppUserId
    {
        get { return CurrentMatch.HomeId == UserManager.MyUserId ? CurrentMatch.AwayId : CurrentMatch.HomeId; }
    }

    public static List<LifelineState> OppLifelines
    {
        get { return CurrentMatch.Lifelines.Where(x => x.UserId == OppUserId).ToList(); }
    }

    /// <summary>
    /// The move in play, whichever side made it; cleared when the next possession starts.
    /// </summary>
    public Move MoveToBeSubmitted { get; set; }
    public bool IsTutorialMatch { get; private set; }
    public bool IsDoneLoadingMatchImages { get; private set; }

    /// <summary>
    /// The results of the matches played on this device, newest first.
    /// </summary>
    public List<MatchResult> SavedMatchResults { get; private set; }

    public bool CurrentlyWinning
    {
        get
        {
            if (CurrentMatch.ForfeitedBy != null)
            {
                return CurrentMatch.ForfeitedBy.Value != UserManager.MyUserId;
            }
            bool home = CurrentMatch.HomeId == UserManager.MyUserId;
            return home ? CurrentMatch.HomeGoals > CurrentMatch.AwayGoals : CurrentMatch.AwayGoals > CurrentMatch.HomeGoals;
        }
    }

    static bool IsBotMatch
    {
        get { return CurrentMatch.State.AwayState == ClientState.Bot; }
    }

    // The random request or challenge sent by this user that waits for its match.
    MatchRequest _pendingRequest;
    #endregion

    protected override void Awake()
    {
        base.Awake();
        SavedMatchResults = StorageManager.Load<List<MatchResult>>(SAVED_RESULTS_KEY) ?? new List<MatchResult>();

        MatchProxy.Subscribe();
        MatchProxy.MatchupCreated += OnMatchupCreated;
        MatchProxy.MatchupCancelled += OnMatchupCancelled;
        MatchProxy.ChallengeRequest += OnChallengeRequest;
        MatchProxy.ChallengeAccepted += OnChallengeAccepted;
        MatchProxy.ChallengeCancelled += OnChallengeCancelled;
        MatchProxy.ChallengeMatchCreated += OnChallengeMatchCreated;
        MatchProxy.MatchStateUpdated += OnServerMatchStateUpdated;
        MatchProxy.MoveCreated += OnOpponentMoveCreated;
        MatchProxy.AnswerSubmitted += OnOpponentAnswer;
        MatchProxy.ReceivedLifeline += OnOpponentLifelineGotten;
        MatchProxy.UsedLifeline += OnOpponentLifelineUsed;
        MatchProxy.OpponentPlayerDrag += OnOpponentPlayerDrag;
        MatchProxy.MatchForfeited += OnMatchForfeited;
        MatchProxy.MatchResult += OnMatchResult;

        MatchBot.MatchStateUpdated += UpdateState;
        MatchBot.MoveCreated += OnBotMoveCreated;
        MatchBot.AnswerSubmitted += OnOpponentAnswer;
        MatchBot.ReceivedLifeline += OnOpponentLifelineGotten;
        MatchBot.UseLifeline += OnOpponentLifelineUsed;
        MatchView.MatchViewDisabled += OnMatchViewDisabled;
    }

    #region asking for a match
    public void RequestMatch(Category category, bool ranked, AnalyticsKeys.MatchActionTypes actionType)
    {
        MatchRequest request = NewRequest(category, ranked, null);
        _pendingRequest = request;
        MatchProxy.RequestMatch(request).ContinueWith(t =>
        {
            if (t.IsFaulted || t.Result == null || !t.Result.Accepted)
            {
                RequestFailed();
                return;
            }
            StartCoroutine(CR_WaitForMatchup(request));
        });
    }

    public void RequestTutorialMatch(Category category, bool ranked)
    {
        MatchRequest request = NewRequest(category, ranked, null);
        MatchProxy.RequestTutorialMatch(request).ContinueWith(t =>
        {
            if (t.IsFaulted || t.Result == null)
            {
                RequestFailed();
                return;
            }
            StartMatch(t.Result, false, true);
        });
    }

    public void ChallengeFriend(Category category, Guid friendId, AnalyticsKeys.MatchActionTypes actionType)
    {
        MatchRequest request = NewRequest(category, false, friendId);
        _pendingRequest = request;
        MatchProxy.ChallengeFriend(request).ContinueWith(t =>
        {
            if (t.IsFaulted || !t.Result)
            {
                RequestFailed();
            }
        });
    }

    MatchRequest NewRequest(Category category, bool ranked, Guid? opponentId)
    {
        return new MatchRequest
        {
            Id = Guid.NewGuid(),
            UserId = UserManager.MyUserId,
            OpponentId = opponentId,
            CategoryId = category.Id,
            LanguageId = category.LanguageId,
            IsRanked = ranked
        };
    }

    /// <summary>
    /// Pings the random request once a second while it waits for an opponent (the server pairs it
    /// with the bot when nobody else asks), and gives it up when no match comes in time.
    /// </summary>
    IEnumerator CR_WaitForMatchup(MatchRequest request)
    {
        float giveUpAt = Time.time + GameConstants.MATCHMAKING_TIMEOUT + GameConstants.MATCHMAKING_TIMEOUT_MATCH_CREATION;
        while (_pendingRequest == request)
        {
            if (Time.time > giveUpAt)
            {
                MatchProxy.CancelMatchRequest(request);
                RequestFailed();
                yield break;
            }
            MatchProxy.RandomMatchRequestPing(request.Id).ContinueWith(t =>
            {
                // false: the server no longer holds the request.
                if (!t.IsFaulted && !t.Result && _pendingRequest == request)
                {
                    RequestFailed();
                }
            });
            yield return new WaitForSeconds(1);
        }
    }

    void RequestFailed()
    {
        _pendingRequest = null;
        CurrentMatch = null;
        NotificationManager.Instance.AddMessage(LanguageManager.Instance.GetString("MATCH_REQUEST_FAILED_HEADER"), LanguageManager.Instance.GetString("MATCH_REQUEST_FAILED_TEXT"));
    }

    void OnMatchupCreated(MatchRequest request)
    {
        if (_pendingRequest == null || request.Id != _pendingRequest.Id)
        {
            return;
        }
        _pendingRequest = null;
        MatchProxy.ReadyForRequestedMatch(request.MatchId, true).ContinueWith(t =>
        {
            if (t.IsFaulted || !t.Result)
            {
                RequestFailed();
                return;
            }
            LoadMatch(request.MatchId, true);
        });
    }

    void OnMatchupCancelled(string id)
    {
        Guid cancelled = new Guid(id);
        if (_pendingRequest != null && _pendingRequest.Id == cancelled)
        {
            RequestFailed();
        }
        else if (CurrentMatch != null && CurrentMatch.Id == cancelled)
        {
            CurrentMatch.Canceled = true;
            if (IsBotMatch)
            {
                MatchBot.Instance.DisableBot();
            }
            // The preview listens to the first, a running match view to the second.
            if (MatchCanceled != null) MatchCanceled();
            if (MatchStopped != null) MatchStopped();
        }
    }

    /// <summary>
    /// A friend challenges this user: the challenge popup asks, and the answer goes back to the
    /// server.
    /// </summary>
    void OnChallengeRequest(MatchRequest request)
    {
        Friend friend = Singleton<FriendManager>.Instance.Friendsx.FirstOrDefault(x => x.FriendId == request.UserId);
        ChallengePopup popup = FindObjectOfType<ChallengePopup>();
        Singleton<CategoryManager>.Instance.GetCategoryNew(request.CategoryId, request.LanguageId, (category) =>
        {
            popup.SetChallenge(request.Id, friend.FullName, friend.ImageUrlFull, category != null ? category.Title : string.Empty,
                (accepted) => MatchProxy.ChallengeReply(request, accepted));
        });
    }

    /// <summary>
    /// The friend accepted: this user confirms it still wants the match, and the server makes it.
    /// </summary>
    void OnChallengeAccepted(MatchRequest request)
    {
        if (_pendingRequest != null && _pendingRequest.Id == request.Id)
        {
            _pendingRequest = null;
            MatchProxy.ChallengeResponse(request);
        }
    }

    void OnChallengeCancelled(string id)
    {
        Guid cancelled = new Guid(id);
        if (_pendingRequest != null && _pendingRequest.Id == cancelled)
        {
            RequestFailed();
        }
        if (ChallengeCancelled != null) ChallengeCancelled(cancelled);
    }

    void OnChallengeMatchCreated(Guid matchId)
    {
        LoadMatch(matchId, false);
    }

    void LoadMatch(Guid matchId, bool random)
    {
        MatchProxy.GetMatch(matchId).ContinueWith(t =>
        {
            if (t.IsFaulted || t.Result == null)
            {
                RequestFailed();
                return;
            }
            StartMatch(t.Result, random, false);
        });
    }

    void StartMatch(Match match, bool random, bool tutorial)
    {
        CurrentMatch = match;
        CurrentMatchResult = null;
        MoveToBeSubmitted = null;
        IsPlayingRandom = random;
        IsTutorialMatch = tutorial;
        MyClientState = ClientState.Waiting;
        OppClientState = IsBotMatch ? ClientState.Bot : ClientState.Waiting;
        if (IsBotMatch)
        {
            // Init adds the bot's handlers and DisableBot removes them, so they are paired.
            MatchBot.Instance.DisableBot();
            MatchBot.Instance.Init(match.Id);
        }
        LoadMatchImages(match);
        Singleton<NavigationManager>.Instance.ShowView(Views.Preview, match.Id);
    }

    /// <summary>
    /// Fetches the pictures of the match's questions ahead, so the preview waits for them.
    /// </summary>
    void LoadMatchImages(Match match)
    {
        List<string> urls = match.Questions.Where(x => !string.IsNullOrEmpty(x.ImageUrl)).Select(x => x.ImageUrl).ToList();
        int left = urls.Count;
        IsDoneLoadingMatchImages = left == 0;
        foreach (string url in urls)
        {
            Singleton<ImageManager>.Instance.GetImageStaqndard(url, ImageSetting.None, (bool success, Texture2D texture) =>
            {
                left--;
                if (left == 0 && CurrentMatch == match)
                {
                    IsDoneLoadingMatchImages = true;
                }
            });
        }
    }
    #endregion

    #region playing
    public void SubmitReadyFor(ClientState state)
    {
        if (IsBotMatch)
        {
            MatchBot.Instance.Bot_SubmitReadyFor(state);
        }
        else
        {
            MatchProxy.ReadyFor(CurrentMatch.Id, state);
        }
    }

    void OnServerMatchStateUpdated(MatchState state)
    {
        if (CurrentMatch != null && state.MatchId == CurrentMatch.Id)
        {
            UpdateState(state);
        }
    }

    /// <summary>
    /// A new state from the server or the bot. MyClientState is current before anyone hears of
    /// it, since the bot reads it right after raising its state.
    /// </summary>
    void UpdateState(MatchState state)
    {
        CurrentMatch.State.HomeState = state.HomeState;
        CurrentMatch.State.AwayState = state.AwayState;
        bool home = CurrentMatch.HomeId == UserManager.MyUserId;
        MyClientState = home ? state.HomeState : state.AwayState;
        OppClientState = home ? state.AwayState : state.HomeState;

        if (MyClientState == ClientState.Moving)
        {
            MoveToBeSubmitted = null;
        }
        else if (MyClientState == ClientState.Finished || MyClientState == ClientState.Forfeited)
        {
            CurrentMatch.CompletedOn = CurrentMatch.CompletedOn ?? DateTime.UtcNow;
            if (IsBotMatch)
            {
                MatchBot.Instance.DisableBot();
            }
            else if (home && CurrentMatch.ForfeitedBy == null)
            {
                // Between two users the home side hands in the played match; a forfeit is
                // settled by the server.
                SubmitMatch();
            }
        }

        if (MatchStateUpdated != null) MatchStateUpdated();
    }

    /// <summary>
    /// Creates this user's move from the player in possession. No target is a shot, except for a
    /// fumble, which loses the ball unless its question is won.
    /// </summary>
    public void CreateMove(Player target, float precision, int minute, bool isFumble)
    {
        Move move = CurrentMatch.CreateMove(UserManager.MyUserId, CurrentMatch.State.InPossession, precision);
        move.TargetPlayerId = target != null ? target.Id : (Guid?)null;
        move.MoveType = target == null && !isFumble ? MoveType.Shot : MoveType.Pass;
        move.Minute = minute;
        MoveToBeSubmitted = move;

        if (IsBotMatch)
        {
            MatchBot.Instance.Bot_CreateMove();
        }
        else
        {
            MatchProxy.CreateMove(move);
        }
        if (MoveCreated != null) MoveCreated();
    }

    /// <summary>
    /// The bot leaves the move's type to its target: none is a shot.
    /// </summary>
    void OnBotMoveCreated(Move move)
    {
        move.MoveType = move.TargetPlayerId == null ? MoveType.Shot : MoveType.Pass;
        OnOpponentMoveCreated(move);
    }

    void OnOpponentMoveCreated(Move move)
    {
        if (CurrentMatch == null || move.MatchId != CurrentMatch.Id)
        {
            return;
        }
        MoveToBeSubmitted = move;
        if (OpponentMoveCreated != null) OpponentMoveCreated();
    }

    /// <summary>
    /// This user's answer to the question of the move in play.
    /// </summary>
    public void SubmitAnswer(Answer answer)
    {
        SetAnswer(answer);
        if (IsBotMatch)
        {
            MatchBot.Instance.Bot_SubmitAnswer();
        }
        else
        {
            MatchProxy.SubmitAnswer(CurrentMatch.Id, answer);
        }
        SubmitMoveWhenAnswered();
    }

    void OnOpponentAnswer(Answer answer)
    {
        if (MoveToBeSubmitted == null || answer.MoveId != MoveToBeSubmitted.Id)
        {
            return;
        }
        SetAnswer(answer);
        SubmitMoveWhenAnswered();
    }

    void SetAnswer(Answer answer)
    {
        if (answer.UserId == MoveToBeSubmitted.UserId)
        {
            MoveToBeSubmitted.Answer = answer;
        }
        else
        {
            MoveToBeSubmitted.OpponentAnswer = answer;
        }
    }

    /// <summary>
    /// Once both sides have answered, the move goes into the match with the player who ends up
    /// with the ball.
    /// </summary>
    void SubmitMoveWhenAnswered()
    {
        Move move = MoveToBeSubmitted;
        if (move.Answer == null || move.OpponentAnswer == null || CurrentMatch.Moves.Contains(move))
        {
            return;
        }
        move.FinalPlayerId = FinalPlayer(move).Id;
        CurrentMatch.SubmitMove(move);
        CurrentMatch.State.MovesCompleted = CurrentMatch.Moves.Count;

        if (move.UserId == UserManager.MyUserId)
        {
            if (MoveSubmitted != null) MoveSubmitted();
        }
        else if (OpponentMoveSubmitted != null)
        {
            OpponentMoveSubmitted();
        }
    }

    /// <summary>
    /// Where the ball goes, by the match's own rules: the mover who wins the question scores (the
    /// conceding keeper restarts) or reaches the target; the opponent who wins it takes the ball
    /// with the player type opposite the target (a shot aims at the keeper); with no winner the
    /// mover's side keeps it with the source's type. A blocked goal counts as saved.
    /// </summary>
    Player FinalPlayer(Move move)
    {
        bool moverIsHome = move.UserId == CurrentMatch.HomeId;
        Guid opponent = moverIsHome ? CurrentMatch.AwayId : CurrentMatch.HomeId;
        IEnumerable<Player> own = moverIsHome ? CurrentMatch.HomePlayers : CurrentMatch.AwayPlayers;
        IEnumerable<Player> other = moverIsHome ? CurrentMatch.AwayPlayers : CurrentMatch.HomePlayers;
        Player source = CurrentMatch.Players.Single(x => x.Id == move.SourcePlayerId);
        Player target = CurrentMatch.Players.FirstOrDefault(x => x.Id == move.TargetPlayerId);
        bool blocked = CurrentMatch.Lifelines.Exists(x => x.UsedOnQuestion == move.QuestionId && x.UserId == opponent && x.LifelineId == GameConstants.LIFELINE_BLOCK_ID);

        if (move.AnsweredRight(move.UserId) && !(move.MoveType == MoveType.Shot && blocked))
        {
            return move.MoveType == MoveType.Shot ? Pick(other, PlayerType.Goalkeeper, move) : (target ?? source);
        }
        if (move.AnsweredRight(opponent) || blocked)
        {
            return Pick(other, CurrentMatch.FindOppositePlayerType(target != null ? target.Type : PlayerType.Goalkeeper), move);
        }
        return Pick(own, source.Type, move);
    }

    /// <summary>
    /// A player of the type (or any on the pitch when the side has none), picked by the move's
    /// id so both clients of a match pick the same one.
    /// </summary>
    Player Pick(IEnumerable<Player> side, PlayerType type, Move move)
    {
        List<Player> players = side.Where(x => (int)x.Position >= (int)type && (int)x.Position < (int)type + 5).OrderBy(x => x.Id).ToList();
        if (players.Count == 0)
        {
            players = side.Where(x => x.Position < Position.Sub1).OrderBy(x => x.Id).ToList();
        }
        return players[Math.Abs(move.Id.GetHashCode() % players.Count)];
    }

    /// <summary>
    /// Sends this user's aim to the other user, who sees it on the court.
    /// </summary>
    public void SubmitPlayerDrag(Vector3 position)
    {
        if (!IsBotMatch)
        {
            MatchProxy.PlayerDrag(position.x, position.y, CurrentMatch.Id);
        }
    }

    void OnOpponentPlayerDrag(float[] position)
    {
        if (OpponentPlayerDrag != null) OpponentPlayerDrag(new Vector3(position[0], position[1], 0));
    }
    #endregion

    #region lifelines
    /// <summary>
    /// What this user won after a question (null: nothing); the other side is told either way, so
    /// the match can go on.
    /// </summary>
    public void ReceivedLifeline(Lifeline lifeline)
    {
        LifelineState state = new LifelineState(lifeline != null ? lifeline.Id : Guid.Empty, CurrentMatch.Id, UserManager.MyUserId, DateTime.UtcNow);
        if (lifeline != null)
        {
            CurrentMatch.Lifelines.Add(state);
        }
        if (IsBotMatch)
        {
            MatchBot.Instance.Bot_ReceivedLifeline(state);
        }
        else
        {
            LifelineProxy.ReceivedLifeline(CurrentMatch.Id, state);
        }
        if (LifelineGotten != null) LifelineGotten(state);
    }

    /// <summary>
    /// Nobody won a lifeline on this question.
    /// </summary>
    public void ReceivedNoLifeline()
    {
        if (LifelineGotten != null) LifelineGotten(new LifelineState(Guid.Empty, CurrentMatch.Id, Guid.Empty, DateTime.UtcNow));
    }

    void OnOpponentLifelineGotten(LifelineState state)
    {
        if (CurrentMatch == null || state.MatchId != CurrentMatch.Id)
        {
            return;
        }
        if (state.LifelineId != Guid.Empty)
        {
            CurrentMatch.Lifelines.Add(state);
        }
        if (OpponentLifelineGotten != null) OpponentLifelineGotten(state);
    }

    /// <summary>
    /// This user used one of its lifelines (already marked used on the question).
    /// </summary>
    public void UseLifeline(LifelineState state)
    {
        if (IsBotMatch)
        {
            MatchBot.Instance.Bot_UseLifeline(state.Id, state.UsedOnQuestion);
        }
        else
        {
            LifelineProxy.UseLifeline(CurrentMatch.Id, state.UsedOnQuestion, state.Id, state.UsedAfter);
        }
        if (LifelineUsed != null) LifelineUsed(state);
    }

    void OnOpponentLifelineUsed(LifelineState state)
    {
        LifelineState held = CurrentMatch == null ? null : CurrentMatch.Lifelines.FirstOrDefault(x => x.Id == state.Id);
        if (held == null)
        {
            return;
        }
        held.Update(state);
        if (OpponentLifelineUsed != null) OpponentLifelineUsed(held);
    }
    #endregion

    #region ending
    public void ForfeitMatch(Guid matchId)
    {
        if (IsBotMatch)
        {
            MatchBot.Instance.Bot_ForfeitMatch();
            if (ForfeitedMatch != null) ForfeitedMatch(UserManager.MyUserId);
        }
        else
        {
            // The server tells both users, this one included.
            MatchProxy.ForfeitMatch(matchId);
        }
    }

    void OnMatchForfeited(string userId)
    {
        if (CurrentMatch == null)
        {
            return;
        }
        CurrentMatch.ForfeitedBy = new Guid(userId);
        CurrentMatch.CompletedOn = DateTime.UtcNow;
        if (ForfeitedMatch != null) ForfeitedMatch(CurrentMatch.ForfeitedBy.Value);
    }

    public void SubmitMatchAgainstBot()
    {
        SubmitMatch();
    }

    void SubmitMatch()
    {
        Match match = CurrentMatch;
        match.CompletedOn = match.CompletedOn ?? DateTime.UtcNow;
        MatchProxy.SubmitMatch(match).ContinueWith(t =>
        {
            if (!t.IsFaulted && t.Result)
            {
                FetchResult(match.Id);
            }
        });
    }

    /// <summary>
    /// The user left the view of an ended match: the match has stopped (a tutorial match now
    /// counts as had).
    /// </summary>
    void OnMatchViewDisabled()
    {
        if (CurrentMatch != null && CurrentMatch.CompletedOn != null && MatchStopped != null) MatchStopped();
    }

    void OnMatchResult(Guid matchId)
    {
        if (CurrentMatch != null && CurrentMatch.Id == matchId)
        {
            FetchResult(matchId);
        }
    }

    /// <summary>
    /// The server's result for this user; kept with the saved results, and a ranked one counts in
    /// the season.
    /// </summary>
    void FetchResult(Guid matchId)
    {
        MatchProxy.GetMatchResult(matchId).ContinueWith(t =>
        {
            if (t.IsFaulted || t.Result == null || CurrentMatch == null || CurrentMatch.Id != matchId || CurrentMatchResult != null)
            {
                return;
            }
            CurrentMatchResult = t.Result;
            SavedMatchResults.Insert(0, t.Result);
            StorageManager.Save(SAVED_RESULTS_KEY, SavedMatchResults);
            if (t.Result.IsRanked)
            {
                Singleton<UserManager>.Instance.UpdateSeasonWithMatchResult(t.Result);
            }
        });
    }
    #endregion
}
