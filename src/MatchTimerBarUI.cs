/*
 * Draws the match clock as a minute number plus a round fill, mapping one possession onto 8 clock
 * minutes from _minClockMinutes. Update drives the clock from the possession time left while it
 * ticks and no catch-up runs. A new move stops the ticking, and match state changes restart it.
 * When a move or goal animation ends, a 0.5 second catch-up runs toward MinutesPlayed + 1.
 */
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;
using System.Collections.Generic;
using System.Collections;

public class MatchTimerBarUI : MonoBehaviour {

	/// <summary>
	/// Static so GetCurrentMinute works without an instance. All instances share it.
	/// </summary>
	private static int _currentMinute = 0;
	private float _minClockMinutes = 0f;
	public Text TimeText;
	public Image ClockRoundFill;
	public Image ClockColorForeground;
	public SVGImporter.SVGImage ClockColorForegroundSVG;

	public ThinkColorType MyColor;
	public ThinkColorType OppColor;

	private float LerpNew = 0.05f;
	private float LerpOld = 0.95f;
	private bool IsClockTicking = true;
	private float _lastMinutes;
	private bool bCatchingUp = false;
	private IEnumerator cr_catchup = null;

	void OnEnable () {
		// Every subscription here is removed in OnDisable.
		MatchView.MatchStateUpdated += OnStateChanged;
		MatchView.MoveCreated += OnNewMove;
		MatchView.OpponentMoveCreated += OnNewMove;
		
		BallController.DoneAnimatingMove += CatchupToMoveTime;
		BallController.DoneAnimatingGoal += CatchupToMoveTime;
		
		_lastMinutes = 1;
		_currentMinute = 1;
		_minClockMinutes = 1f;
		bCatchingUp = false;
		ResetClock();
	}
	
	void OnDisable() {
		MatchView.MatchStateUpdated -= OnStateChanged;
		MatchView.MoveCreated -= OnNewMove;
		MatchView.OpponentMoveCreated -= OnNewMove;
		
		BallController.DoneAnimatingMove -= CatchupToMoveTime;
		BallController.DoneAnimatingGoal -= CatchupToMoveTime;
	}
	
	void OnNewMove(Move move) {
		IsClockTicking = false;		
	}
	
	void OnNewMove() {
		IsClockTicking = false;
	}
	
	void OnStateChanged () {
		switch (MatchManager.MyClientState) {
		case ClientState.Finished:			
			int minute =  MatchManager.CurrentMatch.LatestMove != null ? MatchManager.CurrentMatch.LatestMove.Minute : 0;
			_currentMinute = minute;
			// The base is 8 minutes before the last move's minute, so an empty timer shows that
			// minute. With the last move at 90, the base is 82 and half the time left shows 86.
			_minClockMinutes = minute - 8;
			IsClockTicking = true;
			UpdateColors();
			break;
		case ClientState.Moving:
			// With 12 minutes played, the clock starts at 13 and shows 21 when time runs out.
			_currentMinute = MatchManager.CurrentMatch.MinutesPlayed + 1;
			_minClockMinutes = _currentMinute;
			IsClockTicking = true;
			UpdateColors();
			break;
		default: break;
		}
	}
	
	void ResetClock() {
		_currentMinute = MatchManager.CurrentMatch.MinutesPlayed + 1;
		_minClockMinutes = _currentMinute;
		IsClockTicking = false;
		UpdateColors();
		// Passing the full possession time gives an empty fill and shows the base minute.
		UpdateTimeLeft(MatchView.PossessionTimeMax);
	}
	
	void CatchupToMoveTime() {
		UpdateColors();
		// Stopping the running catch-up keeps two coroutines from writing the fill and text at the
		// same time.
		if (cr_catchup != null)
			StopCoroutine(cr_catchup);
		cr_catchup = CR_CatchUp(_currentMinute, MatchManager.CurrentMatch.MinutesPlayed + 1);
		StartCoroutine(cr_catchup);
	}
	
	void Update () {
		if (IsClockTicking && !bCatchingUp) {
			UpdateTimeLeft(MatchView.PossessionTimeLeft);
		}
	}
	
	public void UpdateColors() {
		// The raster Image is preferred. The SVG image is used only when no Image is assigned.
		if(ClockColorForeground != null) {
			if (MatchManager.IsMyTurn) {
				ClockColorForeground.GetComponent<UIObjectSettings>().SetColor(MyColor,-1f,0f);
			} else {
				ClockColorForeground.GetComponent<UIObjectSettings>().SetColor(OppColor,-1f,0f);
			}
			return;
		}
		if (MatchManager.IsMyTurn) {
			ClockColorForegroundSVG.GetComponent<UIObjectSettings>().SetColor(MyColor,-1f,0f);
		} else {
			ClockColorForegroundSVG.GetComponent<UIObjectSettings>().SetColor(OppColor,-1f,0f);
		}
	}

	private void UpdateTimeLeft (float timeLeft) {
		// Example: base 13, a maximum of 20 and 5 left gives 0.75 * 8 + 13 = 19.
		float value = (1.0f - timeLeft / MatchView.PossessionTimeMax) * 8f + _minClockMinutes;
		_currentMinute = (int)value;

		ClockRoundFill.fillAmount = 1.0f - timeLeft / MatchView.PossessionTimeMax;
		TimeText.text = Mathf.Floor(value).ToString();
	}

	private IEnumerator CR_CatchUp (float fromTime, float targetTime) {
		bCatchingUp = true;
		float timer = .5f;
		float timerTotal = timer;
		float startFill = ClockRoundFill.fillAmount;
		// Over 0.5 seconds of MatchTime, the fill moves from its current amount to full and the
		// text moves from fromTime to targetTime. Afterwards Update takes over only if the clock
		// is ticking.
		while (timer > 0) {
			timer -= MatchTime.deltaTime;
			ClockRoundFill.fillAmount = startFill + (1.0f - startFill) * (1.0f-(timer / timerTotal));
			TimeText.text = Mathf.FloorToInt(fromTime + (targetTime - fromTime) * (1.0f-(timer / timerTotal))).ToString();
			yield return 0;
		}
		bCatchingUp = false;
		yield return null;
	}
	
	public static int GetCurrentMinute() {
		return _currentMinute;
	}
	
	public void OnLongTab() {
		// Forfeit is offered only when the match is neither forfeited nor finished and the match
		// tutorial has been seen. Otherwise a long tap does nothing.
		if(MatchManager.MyClientState == ClientState.Forfeited) {
			NotificationManager.Instance.AddMessage(LanguageManager.Instance.GetString("MATCH_FORFEIT_ALREADY_FORFEITED_HEADER"), LanguageManager.Instance.GetString("MATCH_FORFEIT_ALREADY_FORFEITED_TEXT"));
		} else if(MatchManager.MyClientState == ClientState.Finished) {
			NotificationManager.Instance.AddMessage(LanguageManager.Instance.GetString("MATCH_FORFEIT_ALREADY_FINISHED_HEADER"),LanguageManager.Instance.GetString("MATCH_FORFEIT_ALREADY_FINISHED_TEXT"));
		} else if(TutorialManager.Instance.HasHadTutorial(TutorialType.match_overall)) {
			NotificationManager.Instance.ShowOptionMessage(LanguageManager.Instance.GetString("MATCH_FORFEIT_HEADER"), LanguageManager.Instance.GetString("MATCH_FORFEIT_TEXT"),ButtonTextOption.Yes,ButtonTextOption.Cancel, delegate(bool result) {
				if(result)
					MatchManager.Instance.ForfeitMatch(MatchManager.CurrentMatch.Id);
			});
		}
	}
}
