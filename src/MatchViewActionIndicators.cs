/*
 * Shows an action label over the home or away side for whoever holds the turn. Init records
 * whether the local user is home, colours both sides and subscribes to state updates. Each Moving
 * or Answering update shows only the turn-holder's indicator and sets its text.
 */
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;

public class MatchViewActionIndicators : MonoBehaviour {
	public UIObjectSettings HomeIndicator;
	public UIObjectSettings AwayIndicator;
	public Text HomeIndicatorText;
	public Text AwayIndicatorText;
	private bool _isTraining = false;
	private bool _isHome = false;

	/// <summary>
	/// These properties map "mine" and "opponent" onto home or away using _isHome.
	/// </summary>
	private Text MyText { get { return _isHome ? HomeIndicatorText : AwayIndicatorText; } }
	private Text OppText { get { return _isHome ? AwayIndicatorText : HomeIndicatorText; } }
	private GameObject MyIndicator { get { return _isHome ? HomeIndicator.gameObject : AwayIndicator.gameObject; } }
	private GameObject OppIndicator { get { return _isHome ? AwayIndicator.gameObject : HomeIndicator.gameObject; } }
	
	public void Init(bool isTraining) {
		_isTraining = isTraining;
		// Unsubscribing first keeps one handler even if Init is called again.
		MatchView.MatchStateUpdated -= MatchManager_MatchStateUpdated;
		_isHome = MatchManager.CurrentMatch.HomeId == UserManager.MyUserId;
		HomeIndicator.SetColor((MatchManager.CurrentMatch.HomeId == UserManager.MyUserId ? ThinkColorType.ThemeBlue : ThinkColorType.GreyDark),-1f,0f);
		AwayIndicator.SetColor((MatchManager.CurrentMatch.AwayId == UserManager.MyUserId ? ThinkColorType.ThemeBlue : ThinkColorType.GreyDark),-1f,0f);
		MatchView.MatchStateUpdated += MatchManager_MatchStateUpdated;
	}

	void OnDestroy() {
		MatchView.MatchStateUpdated -= MatchManager_MatchStateUpdated;
	}
	
	private void LifelineOverlay_LifelineOverlayInitializedForMe(bool obj) {
		if(MatchView.CurrentMatch.LatestMove != null)
			UpdateIndicators(MatchView.CurrentMatch.LatestMove.UserId == UserManager.MyUserId, LanguageManager.Instance.GetString("MATCH_ACTION_CHOOSING_LIFELINE").ToUpper());
	}
	
	private void MatchManager_MatchStateUpdated() {
		string toText = string.Empty;
		switch (MatchManager.MyClientState) {
		case ClientState.Moving:
			toText = LanguageManager.Instance.GetString("MATCH_ACTION_MOVING");
			break;
		case ClientState.Answering:
			// The {0} placeholder is replaced with the pending move's precision.
			toText = LanguageManager.Instance.GetString("MATCH_ACTION_PRECISION").Replace("{0}",MatchManager.Instance.MoveToBeSubmitted.Precision.ToString());
			break;
		default: break;
		}
		// In any other state, both indicators and texts stay as they were.
		if(!string.IsNullOrEmpty(toText))
			UpdateIndicators(MatchManager.IsMyTurn,toText.ToUpper());
	}
	
	private void UpdateIndicators(bool myTurn, string toText) {
		MyIndicator.SetActive(myTurn);
		OppIndicator.SetActive(!myTurn);
		// Only the turn-holder's text is written. The hidden side keeps its old text.
		if(myTurn)
			MyText.text = toText;
		else
			OppText.text = toText;
	}
}
