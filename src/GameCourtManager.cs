using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The court of the match: a PlayerController for each player on the pitch, laid out by position
/// (home at the bottom, away at the top), the ball, and the drag that aims this user's moves and
/// shows the opponent's. After each question it plays the decided move with the ball.
/// </summary>
public class GameCourtManager : Singleton<GameCourtManager>
{
    public GameObject Court;
    public PlayerDrag MyPlayerDrag;
    public BallController Ball;

    List<PlayerController> _controllers = new List<PlayerController>();

    public bool IsInitialized { get; private set; }

    public PlayerController CurrentControllerInPossession
    {
        get { return _controllers.FirstOrDefault(x => x.Player.Id == MatchManager.CurrentMatch.State.InPossession); }
    }

    protected override void Awake()
    {
        base.Awake();
        QuestionOverlay.QuestionOverlayOut += OnQuestionOverlayOut;
    }

    void OnDestroy()
    {
        QuestionOverlay.QuestionOverlayOut -= OnQuestionOverlayOut;
    }

    public void SetCourtActive(bool active)
    {
        Court.SetActive(active);
    }

    /// <summary>
    /// Puts the current match's players on the court, then calls back.
    /// </summary>
    public void InitializeMatch(Action whenDone)
    {
        IsInitialized = false;
        foreach (PlayerController controller in _controllers)
        {
            Destroy(controller.gameObject);
        }
        _controllers.Clear();
        SetCourtActive(true);

        foreach (Player player in MatchManager.CurrentMatch.Players.Where(x => x.Position < Position.Sub1))
        {
            GameObject playerObject = new GameObject("Player " + player.Squadnumber);
            playerObject.transform.SetParent(Court.transform, false);
            Text nameText = playerObject.AddComponent<Text>();
            PlayerController controller = playerObject.AddComponent<PlayerController>();
            controller.NameText = nameText;
            controller.Init(player, CourtPosition(player));
            _controllers.Add(controller);
        }
        UpdateCourt();
        IsInitialized = true;
        whenDone();
    }

    /// <summary>
    /// The tens of a position give its line, the units its side (1 left, 2 centre, 3 right).
    /// </summary>
    Vector3 CourtPosition(Player player)
    {
        int line = (int)player.Position / 10;
        int side = line == 0 ? 2 : (int)player.Position % 10;
        return new Vector3(side, player.UserId == MatchManager.CurrentMatch.HomeId ? line : 7 - line, 0);
    }

    /// <summary>
    /// Shows who has the ball.
    /// </summary>
    public void UpdateCourt()
    {
        PlayerController holder = CurrentControllerInPossession;
        foreach (PlayerController controller in _controllers)
        {
            controller.SetHasBall(controller == holder);
        }
        if (holder != null)
        {
            Ball.SetPosition(holder.transform.localPosition);
        }
    }

    public void EnableCourtDrag(bool enable)
    {
        MyPlayerDrag.DragEnabled = enable;
    }

    /// <summary>
    /// The opponent's aim arrives as the court position it points at.
    /// </summary>
    public void UpdateOpponentDrag(Vector3 courtPosition)
    {
        MyPlayerDrag.OpponentDragOver(_controllers.FirstOrDefault(x => x.transform.localPosition == courtPosition));
    }

    public void EndMatch()
    {
        EnableCourtDrag(false);
        Ball.StopAllCoroutines();
        MyPlayerDrag.StopAllCoroutines();
    }

    public void HideCourt()
    {
        SetCourtActive(false);
    }

    /// <summary>
    /// The question of the latest move is done: the ball plays it, ending in the goal behind the
    /// conceding side for a goal, then goes to the new holder.
    /// </summary>
    void OnQuestionOverlayOut()
    {
        Move move = MatchManager.CurrentMatch.LatestMove;
        bool goal = MatchManager.CurrentMatch.IsMoveGoal(move.Id);
        Vector3 next = CurrentControllerInPossession.transform.localPosition;
        Vector3 end = goal ? new Vector3(2, move.UserId == MatchManager.CurrentMatch.HomeId ? 8 : -1, 0) : next;
        Ball.AnimateMove(end, next, goal);
    }
}
