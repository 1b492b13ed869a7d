/*
 * Turns pointer down and up on the panel into begin and end drag events for the player holding the
 * ball.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class MatchViewDragPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public static Action<PlayerController> OnBeginDragE;
	public static Action<PlayerController> OnEndDragE;
	
	public void OnPointerDown (PointerEventData data) {
		if(OnBeginDragE != null) {
			// Dragging requires my turn, no move already waiting to be submitted, and the Moving
			// state. Release uses the same test, so no end event is raised if the state changes
			// between press and release.
			bool CanDrag = (MatchManager.IsMyTurn && Singleton<MatchManager>.Instance.MoveToBeSubmitted == null);
			bool RightTurn = (MatchManager.IsMyTurn && MatchManager.MyClientState == Think.Data.Models.ClientState.Moving);
			if(CanDrag && RightTurn) {
				OnBeginDragE(Singleton<GameCourtManager>.Instance.CurrentControllerInPossession);
			}
		}
	}
	
	public void OnPointerUp (PointerEventData data) {
		if(OnEndDragE != null) {
			bool CanDrag = (MatchManager.IsMyTurn && Singleton<MatchManager>.Instance.MoveToBeSubmitted == null);
			bool RightTurn = (MatchManager.IsMyTurn && MatchManager.MyClientState == Think.Data.Models.ClientState.Moving);
			if(CanDrag && RightTurn) {
				OnEndDragE(Singleton<GameCourtManager>.Instance.CurrentControllerInPossession);
			}
		}
	}
}
