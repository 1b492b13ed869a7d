/*
 * Fills and shows the overlay that offers the news item the wheel landed on, before its question
 * is played. Show looks up a friend's stored answer for the item to decide whether an opponent
 * appears, then sets the texts and picks one of three colour schemes. PlayClick hands the item to
 * the question overlay, and ReRollClick spends a life and closes. _currentItem carries the item
 * from Show to PlayClick.
 */
using UnityEngine;
using Think.Data.Models;
using UnityEngine.UI;
using P31.InternalTypes.Manager;

public class NewsWheelAcceptCategoryOverlay : MonoBehaviour {

	public Text HeaderText;
	public NewsLifeComponent LifeComponent;

	public Text RespinTex;
	public GameObject HeartObject;


	NewsItem _currentItem;

	public NewsWheelQuestionOverlay QuestingOverlay;


	public Image BackgroundImage;
	public Color LevelQuestionColor;

	public Text PlayText;
	public Text Descriptiontext;

	public Image Icon;


	public RectTransform BackgroundScaler;
	public RawImage OpponentImage;
	public Text OpponentName;
	public Text OpponentLevel;
	public Text OpponentHeader;
	public GameObject OpponentObject;

	public void Show(NewsItem item) {

		NewsItemFriendAnswer friendAnswer = Singleton<NewsGameManager>.Instance.FriendAnswers.Find(x => x.NewsItemId == item.Id);
		// An opponent appears only if a friend answer exists and that friend is still in Friendsx;
		// the panel is resized to 760 high to fit it, or to 650 without.
		if (friendAnswer != null && Singleton<FriendManager>.Instance.Friendsx.Exists(x => x.FriendId == friendAnswer.FriendId)) {
			OpponentObject.SetActive(true);
			Friend opponent = Singleton<FriendManager>.Instance.Friendsx.Find(x => x.FriendId == friendAnswer.FriendId);
			OpponentName.text = opponent.FullName;
			OpponentLevel.text = "Level " + friendAnswer.UserCurrentlevel;
			Singleton<ImageManager>.Instance.GetImageStaqndard(opponent.ImageUrlFull, ImageSetting.IsProfileImage,OpponentImage, null);
			BackgroundScaler.sizeDelta = new Vector2(BackgroundScaler.sizeDelta.x, 760);
			OpponentHeader.text = "Your opponent is";
		} else {
			OpponentHeader.text = "You are the first of your friends to answer this question. Good luck!";
			BackgroundScaler.sizeDelta = new Vector2(BackgroundScaler.sizeDelta.x, 650);
			OpponentObject.SetActive(false);
		}

		_currentItem = item;

		// A level question hides its topic: the header is overwritten with a fixed text, and the
		// icon and description are shown.
		HeaderText.text = !string.IsNullOrEmpty(item.Topic) ? item.Topic.ToUpper() : "UNKNOWN";

		if (item.IsLevelQuestion) {
			HeaderText.text = "UNKNOWN QUESTION";
		}

		Icon.gameObject.SetActive(item.IsLevelQuestion);

		// The description names the level the user reaches next, e.g. a user at level 4 reads
		// "level 5".
		Descriptiontext.text = (item.IsLevelQuestion ? "Get this one right and you are level " + (Singleton<NewsGameManager>.Instance.UserData.Level + 1) + "!" : string.Empty);

		gameObject.SetActive(true);
		// The heart follows LifeComponent.CanUseLife, while the respin text below dims through
		// NewsGameManager.CanUseLife.
		HeartObject.SetActive(LifeComponent.CanUseLife);

		Color c = Color.white;

		if (item.IsLevelQuestion) {
			Descriptiontext.color = Color.white;
			HeaderText.color = Color.white;
			PlayText.color = Color.white;
			BackgroundImage.color = LevelQuestionColor;
			c = Color.white;

			OpponentHeader.color = Color.white;
			OpponentName.color = Color.white;
			OpponentLevel.color = Color.white;

		} else if (string.IsNullOrEmpty(item.FontColor) || string.IsNullOrEmpty(item.BackgroundColor) || item.BackgroundColor == item.FontColor) {
			Descriptiontext.color = Color.white;
			HeaderText.color = Color.white;
			PlayText.color = Color.white;
			BackgroundImage.color = Color.black;
			c = Color.white;

			OpponentHeader.color = Color.white;
			OpponentName.color = Color.white;
			OpponentLevel.color = Color.white;

		} else {
			Descriptiontext.color = ColorManager.ParseHex(item.FontColor);
			HeaderText.color = ColorManager.ParseHex(item.FontColor);
			PlayText.color =ColorManager.ParseHex(item.FontColor);
			BackgroundImage.color = ColorManager.ParseHex(item.BackgroundColor);
			// c takes the item's font colour, so the respin text matches the other texts.
			c = HeaderText.color;

			OpponentHeader.color = ColorManager.ParseHex(item.FontColor);
			OpponentName.color = ColorManager.ParseHex(item.FontColor);
			OpponentLevel.color = ColorManager.ParseHex(item.FontColor);
		}

		// The respin text is drawn at half opacity when no life can be used, keeping the colour of
		// the chosen scheme.
		c.a = Singleton<NewsGameManager>.Instance.CanUseLife() ? 1 : 0.5f;
		RespinTex.color = c;
	}

	public void PlayClick() {
		QuestingOverlay.ShowWithQuestion(_currentItem);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Without a usable life the click does nothing and the overlay stays open; otherwise it closes
	/// without playing the question.
	/// </summary>
	public void ReRollClick() {
		if (LifeComponent.CanUseLife) {
			LifeComponent.UseLife();
			gameObject.SetActive(false);
		}
	}

}
