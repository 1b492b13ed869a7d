/*
 * Shows the result of a news question against a friend who answered the same item, comparing the
 * user's result with the friend's stored one. Show does the whole lookup and fill; OKClick only
 * hides the panel.
 */
using UnityEngine;
using Think.Data.Models;
using UnityEngine.UI;
using P31.InternalTypes.Manager;

public class NewsWheelOpponentPostGameOverlay : MonoBehaviour {

	public Text Header;

	public RawImage UserImage;
	public Text UserName;
	public Text UserLevel;
	public Image UserCorrectWrongIcon;

	public RawImage OpponentImage;
	public Text OpponentName;
	public Text OpponentLevel;
	public Image OpponentCorrectWrongIcon;

	public void Show(NewsItem item, bool wasCorrect) {
		NewsItemFriendAnswer friendAnswer = Singleton<NewsGameManager>.Instance.FriendAnswers.Find(x => x.NewsItemId == item.Id);
		// With no answer from a friend still in the friend list the panel stays hidden and there
		// is no result to show.
		if (friendAnswer != null && Singleton<FriendManager>.Instance.Friendsx.Exists(x => x.FriendId == friendAnswer.FriendId)) {
			gameObject.SetActive(true);

			// The same outcome on both sides is a tie, whether both were right or both wrong;
			// otherwise the side that was correct wins.
			if (wasCorrect == friendAnswer.WasCorrect) {
				Header.text = "IT'S A TIE";
			} else if (wasCorrect) {
				Header.text = "YOU WIN";
			} else {
				Header.text = "YOU LOST THIS ONE";
			}

			UserName.text = "YOU";
			UserLevel.text = "Level " + Singleton<NewsGameManager>.Instance.UserData.Level;
			// The user's side uses the current user's picture and level, while the opponent's
			// level comes from the stored answer rather than from the friend record.
			Singleton<ImageManager>.Instance.GetImageStaqndard(Singleton<UserManager>.Instance.CurrentUser.ImageUrlFull, ImageSetting.IsProfileImage, UserImage, null);
			Friend opponent = Singleton<FriendManager>.Instance.Friendsx.Find(x => x.FriendId == friendAnswer.FriendId);
			OpponentName.text = opponent.FullName;
			OpponentLevel.text = "Level " + friendAnswer.UserCurrentlevel;

			Singleton<ImageManager>.Instance.GetImageStaqndard(opponent.ImageUrlFull, ImageSetting.IsProfileImage, OpponentImage, null);
		}
	}

	public void OKClick() {
		gameObject.SetActive(false);
	}

}
