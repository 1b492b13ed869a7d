/*
 * Turns MatchManager's events into timed banner announcements. Each handler picks a localized,
 * upper-cased line from the current move or client state and passes it to Play, which shows the
 * line and starts a countdown coroutine. When the countdown ends, the matching static event is
 * raised so the match can move on. Subscriptions last from OnEnable to OnDisable, and every
 * countdown shares the running count behind IsAnimating.
 */
using System;
using System.Collections;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The banner over the court with both managers' pictures. It announces each step of a move (the
/// move made, the question coming in, the move's outcome, the next possession, the final whistle)
/// and reports when each announcement is over.
/// </summary>
public class MatchHighlight2 : MonoBehaviour
{
    public static event Action AnimQuestionDone;
    public static event Action PreAnswerDone;
    public static event Action PostMoveDone;
    public static event Action PreMoveDone;
    public static event Action FinishAnimDone;

    public RawImage ProfileHome;
    public RawImage ProfileAway;
    public Text HighlightText;
    public float AnimTime = 1f;
    public float QuestionAnimTime = 0.5f;

    /// <summary>
    /// Number of countdowns still running; overlapping announcements each add one, so IsAnimating
    /// stays true until the last one ends.
    /// </summary>
    int _running;

    public bool IsAnimating
    {
        get { return _running > 0; }
    }

    void OnEnable()
    {
        // Cleared on each enable so a count left from an earlier activation cannot keep
        // IsAnimating true.
        _running = 0;
        HighlightText.text = string.Empty;
        MatchManager.MoveCreated += OnMoveCreated;
        MatchManager.OpponentMoveCreated += OnMoveCreated;
        MatchManager.MoveSubmitted += OnMoveSubmitted;
        MatchManager.OpponentMoveSubmitted += OnMoveSubmitted;
        MatchManager.MatchStateUpdated += OnMatchStateUpdated;
        // Pictures load only if a match already exists at enable time.
        if (MatchManager.CurrentMatch != null)
        {
            Singleton<ImageManager>.Instance.GetImageStaqndard(MatchManager.CurrentMatch.HomeProfilePictureUrlFull, ImageSetting.IsProfileImage, ProfileHome);
            Singleton<ImageManager>.Instance.GetImageStaqndard(MatchManager.CurrentMatch.AwayProfilePictureUrlFull, ImageSetting.IsProfileImage, ProfileAway);
        }
    }

    void OnDisable()
    {
        MatchManager.MoveCreated -= OnMoveCreated;
        MatchManager.OpponentMoveCreated -= OnMoveCreated;
        MatchManager.MoveSubmitted -= OnMoveSubmitted;
        MatchManager.OpponentMoveSubmitted -= OnMoveSubmitted;
        MatchManager.MatchStateUpdated -= OnMatchStateUpdated;
    }

    void OnMoveCreated()
    {
        // Own and opponent moves both read MoveToBeSubmitted, which MatchManager sets before
        // raising either event.
        Move move = MatchManager.Instance.MoveToBeSubmitted;
        string kind = LanguageManager.Instance.GetString(move.MoveType == MoveType.Shot ? "MATCH_HIGHLIGHT_SHOT" : "MATCH_HIGHLIGHT_PASS");
        Play(kind.ToUpper() + " " + move.Precision, AnimTime, () => PreAnswerDone);
    }

    void OnMoveSubmitted()
    {
        Move move = MatchManager.CurrentMatch.LatestMove;
        // Checked in order: a goal first, then no winner, then the mover's own win; e.g. a move
        // that is not a goal and whose CorrectUserId is the opponent shows LOST.
        string outcome = MatchManager.CurrentMatch.IsMoveGoal(move.Id) ? "MATCH_HIGHLIGHT_GOAL" : move.CorrectUserId == null ? "MATCH_HIGHLIGHT_NO_WINNER" : move.CorrectUserId == move.UserId ? "MATCH_HIGHLIGHT_SUCCESS" : "MATCH_HIGHLIGHT_LOST";
        Play(LanguageManager.Instance.GetString(outcome).ToUpper(), AnimTime, () => PostMoveDone);
    }

    void OnMatchStateUpdated()
    {
        switch (MatchManager.MyClientState)
        {
            case ClientState.Answering:
                // The question step shows no text and only pauses for QuestionAnimTime; client
                // states not listed here raise nothing.
                Play(string.Empty, QuestionAnimTime, () => AnimQuestionDone);
                break;
            case ClientState.Moving:
                Play(LanguageManager.Instance.GetString(MatchManager.IsMyTurn ? "MATCH_HIGHLIGHT_YOUR_BALL" : "MATCH_HIGHLIGHT_OPPONENT_BALL").ToUpper(), AnimTime, () => PreMoveDone);
                break;
            case ClientState.Finished:
            case ClientState.Forfeited:
                Play(LanguageManager.Instance.GetString("MATCH_HIGHLIGHT_FULL_TIME").ToUpper(), AnimTime, () => FinishAnimDone);
                break;
        }
    }

    /// <summary>
    /// Shows the text for its time (MatchTime), then raises the event; the event is read when the
    /// time is over, so listeners added meanwhile hear it.
    /// </summary>
    void Play(string text, float time, Func<Action> done)
    {
        HighlightText.text = text;
        StartCoroutine(CR_Play(time, done));
    }

    IEnumerator CR_Play(float time, Func<Action> done)
    {
        _running++;
        // Counts down by MatchTime.deltaTime once per frame; e.g. 1 second at 0.02 per frame ends
        // after 50 frames.
        while (time > 0)
        {
            time -= MatchTime.deltaTime;
            yield return null;
        }
        // Lowered before the event is raised, so handlers that check IsAnimating see this
        // countdown as over.
        _running--;
        Action handlers = done();
        if (handlers != null) handlers();
    }
}
