/*
 * Fills one mini-game challenge card from the current user's side: names, scores, result circles,
 * status text and the start button. The opponent is found in the friend list and kept for
 * CardClick. The start action is kept for StartQuizClick.
 */
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;

public class MiniGameChallengeElement : MonoBehaviour {
	public Text ChallengerScore;
	public Text ReceiverScore;
	public Text ChallengerName;
	public Text ReceiverName;
	public SVGImporter.SVGImage ChallengerCircle;
	public SVGImporter.SVGImage ReceiverCircle;
	public Text StatusText;
	public Text AcceptText;
	public GameObject StartQuizButton;
	public Color YouColor;
	public Color OpponentColor;
	public Color GreenColor;
	public Color RedColor;
	public Color YellowColor;
	private Think.Data.Models.MiniGameChallenge _currentChallenge;
	private Think.Data.Models.Friend _currentFriend;
	private System.Action _currentStartAction;
	
	public void Init(Think.Data.Models.MiniGameChallenge challenge, System.Action startClick, bool asPercentage=false) {
		_currentStartAction = startClick;
		_currentChallenge = challenge;
		bool userIsChallenger = challenge.ChallengerId == UserManager.Instance.CurrentUser.Id;
		// Find gives null when the opponent is not among the friends. The name then shows empty
		// and CardClick does nothing.
		Think.Data.Models.Friend oppFriend = FriendManager.Instance.Friendsx.Find(x => x.FriendId == ( userIsChallenger ? challenge.ReceiverId : challenge.ChallengerId));
		_currentFriend = oppFriend;
		
		ChallengerScore.color = userIsChallenger ? YouColor : OpponentColor;
		ReceiverScore.color = !userIsChallenger ? YouColor : OpponentColor;
		ChallengerName.color = userIsChallenger ? YouColor : OpponentColor;
		ReceiverName.color = !userIsChallenger ? YouColor : OpponentColor;
		
		ChallengerName.text = userIsChallenger ? LanguageManager.Instance.GetString("__YOU").ToUpper() : (oppFriend != null ? oppFriend.FullName : string.Empty).ToUpper();
		
		ReceiverName.text = !userIsChallenger ? LanguageManager.Instance.GetString("__YOU").ToUpper() : (oppFriend != null ? oppFriend.FullName : string.Empty).ToUpper();
		
		AcceptText.text = LanguageManager.Instance.GetString("MINIGAME_CHALLENGE_RESPOND").ToUpper();
		
		if(!asPercentage) {
			// The challenger score shows once the challenge is completed, or to the challenger as
			// their own score. The receiver score shows only when completed. A dash stands in
			// otherwise.
			ChallengerScore.text = challenge.IsCompleted || userIsChallenger ? LanguageManager.Instance.FormatNumberValue(challenge.ChallengerScore,0) : "-";
			ReceiverScore.text = challenge.IsCompleted ? LanguageManager.Instance.FormatNumberValue(challenge.ReceiverScore,0) : "-";
		} else {
			// The same rules apply, with a percent sign added to the number.
			ChallengerScore.text = challenge.IsCompleted || userIsChallenger ? LanguageManager.Instance.FormatNumberValue(challenge.ChallengerScore,0) + "%" : "-";
			ReceiverScore.text = challenge.IsCompleted ? LanguageManager.Instance.FormatNumberValue(challenge.ReceiverScore,0) + "%" : "-";
		}
		
		// Only the user's own side shows a circle, and only for a completed challenge.
		ChallengerCircle.gameObject.SetActive(challenge.IsCompleted && userIsChallenger);
		ReceiverCircle.gameObject.SetActive(challenge.IsCompleted && !userIsChallenger);
		if(challenge.IsCompleted) {
			Color col = YellowColor;
			// Equal scores stay yellow. For a receiver with 3 against the challenger's 5, the
			// challenger score is greater, so the card shows a loss in red.
			if(challenge.ChallengerScore != challenge.ReceiverScore) {
				bool isWon = (userIsChallenger ? challenge.ChallengerScore > challenge.ReceiverScore : challenge.ChallengerScore < challenge.ReceiverScore);
				col = isWon ? GreenColor : RedColor;
			}
			ChallengerCircle.color = col;
			ReceiverCircle.color = col;
		}
		
		// The start button appears only for the receiver of an open challenge. The status text
		// shows in every other case: the sent time while open, the completion time once settled.
		StartQuizButton.gameObject.SetActive(!userIsChallenger && !challenge.IsCompleted);
		
		StatusText.gameObject.SetActive(userIsChallenger || challenge.IsCompleted);
		if(userIsChallenger || challenge.IsCompleted) {
			StatusText.text = !challenge.IsCompleted ? string.Format(LanguageManager.Instance.GetString("MINIGAME_CHALLENGE_STATUS_SENT"),LanguageManager.Instance.FormatTimeAgo(challenge.ChallengeDate)) : string.Format(LanguageManager.Instance.GetString("MINIGAME_CHALLENGE_STATUS_SETTLED"),LanguageManager.Instance.FormatTimeAgo(challenge.CompletionDate));	
		}
		
	}
	
	public void StartQuizClick() {
		if(_currentStartAction != null) {
			_currentStartAction();
		}
	}
	
	public void CardClick() {
		if(_currentFriend != null)
			PageController.Instance.ShowProfilePage(_currentFriend);
	}
}
