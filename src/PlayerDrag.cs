using System;
using System.Collections;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// Aiming a move by dragging from the player in possession (MatchViewDragPanel's press and
/// release). Over one of the user's own players the drag targets a pass, over the opponent's
/// keeper it targets the goal (a shot, null target); released on a target it ends the drag with
/// it, released elsewhere it aims at nothing. Also shows the opponent's aim: the bot's, and the
/// other user's as sent court positions.
/// </summary>
public class PlayerDrag : MonoBehaviour
{
    public static event Action PlayerDragStarted;
    public static event Action<Player> PlayerDragEnded;
    public static event Action<Player> TargetChanged;
    public static event Action DeSelectE;
    public static event Action<Guid> OpponentPlayerDragSelect;
    public static event Action OpponentPlayerDragDeselect;

    public bool DragEnabled;

    PlayerController _from;
    PlayerController _over;

    void OnEnable()
    {
        MatchViewDragPanel.OnBeginDragE += OnBeginDrag;
        MatchViewDragPanel.OnEndDragE += OnEndDrag;
    }

    void OnDisable()
    {
        MatchViewDragPanel.OnBeginDragE -= OnBeginDrag;
        MatchViewDragPanel.OnEndDragE -= OnEndDrag;
    }

    void OnBeginDrag(PlayerController from)
    {
        if (!DragEnabled)
        {
            return;
        }
        _from = from;
        _over = null;
        if (PlayerDragStarted != null) PlayerDragStarted();
    }

    public void PointerEnter(PlayerController over)
    {
        if (_from == null || over == _from || (over.Player.UserId != _from.Player.UserId && over.Player.Position != Position.Goalkeeper))
        {
            return;
        }
        _over = over;
        MatchManager.Instance.SubmitPlayerDrag(over.transform.localPosition);
        if (TargetChanged != null) TargetChanged(Target(over));
    }

    public void PointerExit(PlayerController over)
    {
        if (_from == null || over != _over)
        {
            return;
        }
        _over = null;
        // Pointing back at the player in possession tells the other user the aim is off.
        MatchManager.Instance.SubmitPlayerDrag(_from.transform.localPosition);
        if (DeSelectE != null) DeSelectE();
    }

    void OnEndDrag(PlayerController from)
    {
        if (_from == null)
        {
            return;
        }
        PlayerController over = _over;
        _from = null;
        _over = null;
        if (over != null)
        {
            if (PlayerDragEnded != null) PlayerDragEnded(Target(over));
        }
        else if (DeSelectE != null)
        {
            DeSelectE();
        }
    }

    Player Target(PlayerController over)
    {
        return over.Player.UserId == UserManager.MyUserId ? over.Player : null;
    }

    /// <summary>
    /// The other user's aim: one of its own players (a pass), this user's keeper (a shot, Guid.Empty)
    /// or nothing.
    /// </summary>
    public void OpponentDragOver(PlayerController over)
    {
        Guid mover = MatchManager.CurrentMatch.InPossession.UserId;
        if (over != null && over.Player.UserId == mover && over.Player.Id != MatchManager.CurrentMatch.State.InPossession)
        {
            if (OpponentPlayerDragSelect != null) OpponentPlayerDragSelect(over.Player.Id);
        }
        else if (over != null && over.Player.UserId != mover && over.Player.Position == Position.Goalkeeper)
        {
            if (OpponentPlayerDragSelect != null) OpponentPlayerDragSelect(Guid.Empty);
        }
        else if (OpponentPlayerDragDeselect != null)
        {
            OpponentPlayerDragDeselect();
        }
    }

    /// <summary>
    /// Shows the bot aiming its move: it settles on the move's target halfway through its aim.
    /// </summary>
    public void StartBotDrag(Move botMove, float aimTime)
    {
        StartCoroutine(CR_BotDrag(botMove.TargetPlayerId ?? Guid.Empty, aimTime / 2f));
    }

    IEnumerator CR_BotDrag(Guid target, float wait)
    {
        while (wait > 0)
        {
            wait -= MatchTime.deltaTime;
            yield return null;
        }
        if (OpponentPlayerDragSelect != null) OpponentPlayerDragSelect(target);
    }
}
