/*
 * MatchProxy is the static client gateway for match play. Most outgoing calls go through the
 * WWWFactory singleton to endpoints under the "matches/" prefix. ResubscribeToMatch and
 * JoinMatchGroup go through SignalrInvoker instead. Incoming server pushes on "GameHub" come
 * through SignalrManager, and Subscribe routes each one to a private handler that re-raises it as
 * a public static event. The only shared state is the static events and the prefix string, so
 * Subscribe has to run before any event can reach listeners.
 */
using System.Threading.Tasks;
using System;
using Think.Data.Models;
using Think.Utilities;

/// <summary>
/// All members are static, so every caller shares the same endpoint prefix and the same event
/// invocation lists.
/// </summary>
public class MatchProxy
{
    /// <summary>
    /// Each WWWFactory call builds its path by concatenation, for example "matches/" + "MatchPing"
    /// gives "matches/MatchPing". The field is not readonly, so assigning it would redirect every
    /// later request from this class. SignalrInvoker calls do not use it.
    /// </summary>
    private static string CONTROLLER = "matches/";

    /// <summary>
    /// pings to find out if the opponent has disconnected
    /// </summary>
    /// <param name="matchId"></param>
    /// <returns></returns>
    public static Task MatchPing(Guid matchId)
    {
        // Arguments go as one flat array of alternating parameter names and values, so entries
        // must come in name/value pairs. This non-generic Invoke reads no result.
        return Singleton<WWWFactory>.Instance.Invoke(CONTROLLER + "MatchPing", new object[] { "matchId", matchId });
    }

    /// <summary>
    /// Raised with no payload when the server pushes "MatchPingOpponent". Any args the server sends
    /// are ignored.
    /// </summary>
    public static event Action MatchPingOpponent;

    static void OnMatchPingOpponent(object[] args)
    {
        // The null check skips raising when nothing is subscribed. Invoking an event with no
        // subscribers throws a NullReferenceException.
        if (MatchPingOpponent != null)
        {
            MatchPingOpponent();
        }
    }

    /// <summary>
    /// requests a match
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public static Task<MatchRequestResponse> RequestMatch(MatchRequest request)
    {
        // The endpoint name "RequestMatchNew" differs from the method name. The (object) cast
        // makes the implicitly typed array an object[], so the name string and the request can
        // share it.
        return Singleton<WWWFactory>.Instance.Invoke<MatchRequestResponse>(CONTROLLER + "RequestMatchNew", new[]
       {
            "request", (object)request, });
    }

    public static Task<bool> RandomMatchRequestPing(Guid requestId)
    {
        // Unlike most other calls here, this one returns the server's bool to the caller.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "RandomMatchRequestPing", new object[] { "requestId", requestId });
    }


    public static Task<bool> ReadyForRequestedMatch(Guid matchId, bool isReady)
    {
        // Two name/value pairs give four elements: "matchId", the guid, "isReady", the flag.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ReadyForRequestedMatch", new object[] 
        {
            "matchId", matchId, 
            "isReady", isReady
        });
    }

    public static Task<Match> RequestTutorialMatch(MatchRequest request)
    {
        // This call returns the created Match directly, while RequestMatch returns a
        // MatchRequestResponse.
        return Singleton<WWWFactory>.Instance.Invoke<Match>(CONTROLLER + "RequestTutorialMatch", new[] { "request", (object)request, });
    }

    public static Task<bool> RematchRandomOpponent(MatchRequest request)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "RematchRandomOpponent", new[] { "request", (object)request, });
    }

    public static Task<bool> ChallengeFriend(MatchRequest request)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ChallengeFriend", new[] { "request", (object)request, });
    }

    public static Task ChallengeReply(MatchRequest challenge, bool reply)
    {
        // Invoke<bool> yields a Task<bool>, but the return type is plain Task, so callers can
        // await completion without reading the bool. The same applies to the other Task-returning
        // calls below.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ChallengeReply", new object[] { "challenge", challenge, "reply", reply });
    }

    public static Task ChallengeResponse(MatchRequest response)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ChallengeResponse", new object[] { "response", response });
    }

    public static Task ChallengeCancel(MatchRequest request)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ChallengeCancel", new object[] { "request", request });
    }

    public static Task MatchupResponse(MatchRequest request)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "MatchupResponse", new object[] { "request", request });
    }

    public static Task<Match> Rematch(Guid categoryId, Guid languageId, Guid opponentId)
    {
        // Three name/value pairs make six array elements. Each guid is paired with the name the
        // endpoint expects.
        return Singleton<WWWFactory>.Instance.Invoke<Match>(CONTROLLER + "Rematch", new object[] { "categoryId", categoryId, "languageId", languageId, "opponentId", opponentId });
    }
    
    /// <summary>
    /// resubscribes to the match. please only call this after the match state reads as ready
    /// </summary>
    /// <param name="matchId"></param>
    /// <returns></returns>
    public static Task ResubscribeToMatch(Guid matchId)
    {
        // SignalrInvoker takes positional arguments with no names and no controller prefix. The
        // hub method name alone identifies the call.
        return Singleton<SignalrInvoker>.Instance.Invoke("ResubscribeToMatch", new object[] { matchId });
    }

    /// <summary>
    /// cancels a match request, whether it is random or a private request
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    public static Task CancelMatchRequest(MatchRequest request)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "CancelMatchRequest", new object[] { "request", request });
    }

    public static Task CancelMatchRequestWithId(Guid id)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "CancelMatchRequestWithId", new object[] { "id", id });
    }

    /// <summary>
    /// forfeit the match. do not subscribe to OnMatchForfeit since it could also fire for the opponent forfeiting
    /// </summary>
    /// <param name="matchId"></param>
    /// <returns></returns>
    public static Task ForfeitMatch(Guid matchId)
    {
        // The forfeit result arrives through MatchForfeited, which can also be raised by the
        // opponent's forfeit.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ForfeitMatch", new object[] { "matchId", matchId });
    }

    public static event Action<string> MatchForfeited;
    /// <summary>
    /// Receives the raw object[] from the non-generic subscription in Subscribe.
    /// </summary>
    static void OnMatchForfeited(object[] args)
    {
        if (MatchForfeited != null)
        {
            // Expects at least one argument. The first one is turned into a string with ToString
            // before listeners see it.
            MatchForfeited(args[0].ToString());
        }
    }

    /// <summary>
    /// tells the other client about the new move
    /// </summary>
    /// <param name="move"></param>
    /// <returns></returns>
    public static Task CreateMove(Move move)
    {
        // The move is sent to the server. The opponent's moves come back through MoveCreated once
        // Subscribe has wired it.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "CreateMove", new object[] { "move", move });
    }

    public static event Action<Move> MoveCreated;
    /// <summary>
    /// The payload arrives already typed as Move through the generic subscription, so no casting is
    /// needed.
    /// </summary>
    static void OnMoveCreated(Move args)
    {
        if (MoveCreated != null)
        {
            MoveCreated(args);
        }
    }

    public static Task ReadyFor(Guid matchId, ClientState clientState)
    {
        // Sends the match id together with a ClientState value as two name/value pairs.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ReadyFor", new object[] { "matchId", matchId, "clientState", clientState });
    }

    public static Task PlayerDrag(float x, float y, Guid matchId)
    {
        // Each call sends one x/y position along with the match id.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "PlayerDrag", new object[] { "x", x, "y", y, "matchId", matchId });
    }

    /// <summary>
    /// The float array from the server reaches listeners unchanged.
    /// </summary>
    public static event Action<float[]> OpponentPlayerDrag;
    static void OnOpponentPlayerDrag(float[] args)
    {
        if (OpponentPlayerDrag != null)
        {
            OpponentPlayerDrag(args);
        }
    }

    public static event Action<LifelineState> ReceivedLifeline;
    static void OnReceivedLifeline(LifelineState args)
    {
        if (ReceivedLifeline != null)
        {
            ReceivedLifeline(args);
        }
    }

    public static event Action<LifelineState> UsedLifeline;
    static void OnUsedLifeline(LifelineState args)
    {
        if (UsedLifeline != null)
        {
            UsedLifeline(args);
        }
    }

    public static event Action<MatchState> MatchStateUpdated;
    /// <summary>
    /// Carries the MatchState pushed on "MatchStateUpdated". ResubscribeToMatch is documented to be
    /// called only after this state reads as ready.
    /// </summary>
    static void OnMatchStateUpdated(MatchState args)
    {
        if (MatchStateUpdated != null)
        {
            MatchStateUpdated(args);
        }
    }

    public static Task SubmitAnswer(Guid matchId, Answer answer)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SubmitAnswer", new object[] { "matchId", matchId, "answer", answer });
    }

    public static event Action<Answer> AnswerSubmitted;
    static void OnAnswerSubmitted(Answer args)
    {
        // Unlike the other handlers, this one also drops a null answer, so listeners never receive
        // null.
        if (AnswerSubmitted != null && args != null)
        {
            AnswerSubmitted(args);
        }
    }

    public static Task<bool> SubmitMatch(Match match)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SubmitMatch", new object[] { "match", match });
    }

    public static Task<bool> SubmitMatchOpponentDisconnected(Match match)
    {
        // A separate endpoint from SubmitMatch, with the same single "match" argument.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SubmitMatchOpponentDisconnected", new object[] { "match", match });
    }

    public static Task<bool> JoinMatchGroup(string matchId)
    {
        // Takes the match id as a string rather than a Guid and sends it positionally through
        // SignalrInvoker, returning the hub's bool.
        return Singleton<SignalrInvoker>.Instance.Invoke<bool>("JoinMatchGroup", new object[] { matchId });
    }

    public static Task<MatchRequest> GetMatchRequest(Guid id, Guid categoryId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<MatchRequest>(CONTROLLER + "GetMatchRequest", new object[] { "id", id, "categoryId", categoryId });
    }

    public static Task<Match> GetMatch(Guid id)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Match>(CONTROLLER + "GetMatch", new object[] { "id", id });
    }

    /// <summary>
    /// The type is fully qualified because, inside this class, the name MatchResult refers to the
    /// event declared below.
    /// </summary>
    public static Task<Think.Data.Models.MatchResult> GetMatchResult(Guid matchId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Think.Data.Models.MatchResult>(CONTROLLER + "GetMatchResult", new object[] { "matchId", matchId });
    }

    public static event Action<Guid> MatchResult;
    /// <summary>
    /// Only the match guid is delivered. Listeners can call GetMatchResult with it to fetch the
    /// full result.
    /// </summary>
    static void OnMatchResult(Guid args)
    {
        if (MatchResult != null)
        {
            MatchResult(args);
        }
    }

    public static event Action<MatchRequest> ChallengeRequest;
    static void OnChallengeRequest(MatchRequest args)
    {
        if (ChallengeRequest != null)
        {
            ChallengeRequest(args);
        }
    }

    public static event Action<MatchRequest> ChallengeAccepted;
    static void OnChallengeAccepted(MatchRequest args)
    {
        if (ChallengeAccepted != null)
        {
            ChallengeAccepted(args);
        }
    }

    public static event Action<string> ChallengeCancelled;
    static void OnChallengeCancelled(object[] args)
    {

        // Listeners are raised only when there is a non-null first argument. An empty or null args
        // array is caught here and never indexed.
        if (ChallengeCancelled != null && args!= null && args.Length > 0 && args[0] != null)
        {
            ChallengeCancelled(args[0].ToString());
        }
        // better error handling for EV-3805
        else if (ChallengeCancelled != null)
        {
            // Reached only when listeners exist but the arguments are missing. An error report is
            // submitted, and the event is not raised.
            Singleton<ErrorManager>.Instance.SubmitSimpleError("IMPORTANT KNOWLEDGE: args is null or empty in OnChallengeCancelled, MatchProxy", false);
        }
    }
    /// <summary>
    /// Delivers the guid pushed on "ChallengeMatchCreated".
    /// </summary>
    public static event Action<Guid> ChallengeMatchCreated;

    static void OnChallengeMatchCreated(Guid args)
    {
        if (ChallengeMatchCreated != null)
        {
            ChallengeMatchCreated(args);
        }
    }
	
	/// <summary>
	/// Raised with the MatchRequest pushed on "RematchRandomChallengeRequest".
	/// </summary>
	public static event Action<MatchRequest>  RematchRandomChallengeRequest;
    static void OnRematchRandomChallengeRequest(MatchRequest args)
    {
        if (RematchRandomChallengeRequest != null)
        {
            RematchRandomChallengeRequest(args);
        }
    }

    public static event Action<MatchRequest> MatchupCreated;

    static void OnMatchupCreated(MatchRequest args)
    {
        if (MatchupCreated != null)
        {
            MatchupCreated(args);
        }
    }

    public static event Action<string> MatchupCancelled;

    /// <summary>
    /// Unlike OnChallengeCancelled, there is no check on args here, so the first element is
    /// expected to be present and non-null.
    /// </summary>
    static void OnMatchupCancelled(object[] args)
    {
        if (MatchupCancelled != null)
        {
            MatchupCancelled(args[0].ToString());
        }
    }

    public static event Action<string> UserReconnected;
    static void OnUserReconnected(object[] args)
    {
        if (UserReconnected != null)
        {
            // The first pushed argument is passed to listeners as a string.
            UserReconnected(args[0].ToString());
        }
    }

    public static event Action<string[]> MatchForfeitedByUser;
    static void OnMatchForfeitedByUser(object[] args)
    {
        if (MatchForfeitedByUser != null)
        {
            // The `as` cast gives null when the first argument is not a string[], so listeners may
            // receive null.
            MatchForfeitedByUser(args[0] as string[]);
        }
    }

    /// <summary>
    /// ONE TIME CALL
    /// subscribes facilitator funcitons to the server calls
    /// </summary>
    public static void Subscribe()
    {
        // Each string must match the server's call name on "GameHub". Generic overloads hand the
        // handler a payload of the given type, while the non-generic ones hand it the raw
        // object[]. Until this method runs, none of the events above can be raised by the server.
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("MatchPingOpponent", OnMatchPingOpponent, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<float[]>("OpponentPlayerDrag", OnOpponentPlayerDrag, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<LifelineState>("ReceivedLifeline", OnReceivedLifeline, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<LifelineState>("UsedLifeline", OnUsedLifeline, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Answer>("AnswerSubmitted", OnAnswerSubmitted, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Move>("MoveCreated", OnMoveCreated, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("MatchForfeited", OnMatchForfeited, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<MatchState>("MatchStateUpdated", OnMatchStateUpdated, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Guid>("MatchResult", OnMatchResult, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<MatchRequest>("ChallengeRequest", OnChallengeRequest, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<MatchRequest>("ChallengeAccepted", OnChallengeAccepted, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("ChallengeCancelled", OnChallengeCancelled, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Guid>("ChallengeMatchCreated", OnChallengeMatchCreated, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<Guid>("MatchResult", OnMatchResult, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<MatchRequest>("RematchRandomChallengeRequest", OnRematchRandomChallengeRequest, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall<MatchRequest>("MatchupCreated", OnMatchupCreated, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("MatchupCancelled", OnMatchupCancelled, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("UserReconnected", OnUserReconnected, "GameHub");
        Singleton<SignalrManager>.Instance.SubscribeToServerCall("MatchForfeitedByUser", OnMatchForfeitedByUser, "GameHub");
    }
}
