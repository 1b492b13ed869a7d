/*
 * Builds the entry page for one mini-game. It fetches the game by id, fills the header, and loads
 * two lists into their own scrollers: a week-paged highscore list and the challenges that involve
 * friends. Data arrives through callbacks, so the game, its id and the selected week are kept in
 * fields those callbacks read. While the page is enabled, a finished mini-game or an update of
 * active challenges refreshes both lists. Opening again with wasBack set keeps the scrollers, tab
 * and week, and only reloads the game and header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;
using Think.Analytics;

public class MiniGameEntryPageNew : Page
{
	public PageContentSlider contentslider;


	public GameObject HighscorePrefab;
	public GameObject ChallengeElementPrefab;
	public SimpleScroller ChallengeScroller;
	public SimpleScroller LastWeekScroller;

	public SimpleTabUI simpletabs;

	Guid _minigameId;
	MiniGame _miniGame;
	ClubQuizExtras _extras;

    public RawImage BackgroundImage;

	public Text NohighscoresTextThisWeek;
	public Text NohighscoresTextLastWeek;

	public PageLoadOverlay LoadOverlay;

	public RawImage QuizIcon;
	public Text QuizTitle;
	public SVGImporter.SVGImage QuizTypeIcon;
	public Text QuizTypeText;
	public SVGImporter.SVGImage StartQuizButtonBackground;

	public GameObject RankingButton;

	/// <summary>
	/// Counts weeks back from now: 0 is this week and 1 is last week. NextWeekClick lowers it and
	/// LastWeekClick raises it.
	/// </summary>
	int _currentHighscoreWeek;

	public Text ChallengeNoContent;
	public Text RankingNoContent;

	public Text NextWeekText;
	public Text PreviousWeekText;
	public Text CurrentWeekText;
	public GameObject NextWeekButton;

	#region Challenge

	/// <summary>
	/// A null or empty text hides the label instead of showing a blank one. The highscore variant
	/// below follows the same rule.
	/// </summary>
	void SetNoContentStringChallenge(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			ChallengeNoContent.text = text;
			ChallengeNoContent.gameObject.SetActive(true);
		}
		else
		{
			ChallengeNoContent.gameObject.SetActive(false);
		}
	}

	void SetNoContentStringHighscore(string text)
	{
		if (!string.IsNullOrEmpty(text))
		{
			RankingNoContent.text = text;
			RankingNoContent.gameObject.SetActive(true);
		}
		else
		{
			RankingNoContent.gameObject.SetActive(false);
		}
	}

	#endregion

	void SetHeader()
	{
		// A failed image load clears and hides the icon; a successful one shows it.
		Singleton<ImageManager>.Instance.GetImageStaqndard(_miniGame.IconURLFull, QuizIcon, (success) => {
			if (!success)
			{
				QuizIcon.texture = null;
				QuizIcon.gameObject.SetActive(false);
			}
			else
			{
				QuizIcon.gameObject.SetActive(true);
			}
		});
		QuizTitle.text = _miniGame.Title.ToUpper();
		QuizTypeIcon.vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(MiniGame.GetIconForMiniGameType(_miniGame.GameTypeEnum));
		QuizTypeText.text = Singleton<LanguageManager>.Instance.GetString(MiniGame.GetKeyForMiniGameTypeText(_miniGame.GameTypeEnum)).ToUpper();
		HeaderBackground.color = ColorManager.ParseHex(_miniGame.BackgroundColor);
	}

	void OnEnable()
	{
		MiniGameController.MiniGameFinished += MiniGameBase_MiniGameFinished;
		MiniGameChallengeManager.ActiveChallengesUpdated += MiniGameChallengeManager_ActiveChallengesUpdated;
		// This method hides the base OnEnable, so the base call is what resets the header and
		// content alpha to zero for the fade-in.
		base.OnEnable();
	}

	void OnDisable()
	{
		MiniGameController.MiniGameFinished -= MiniGameBase_MiniGameFinished;
		MiniGameChallengeManager.ActiveChallengesUpdated -= MiniGameChallengeManager_ActiveChallengesUpdated;
		// Textures are dropped when the page is disabled. SetHeader requests the icon again on the
		// next successful load.
		BackgroundImage.texture = null;
		QuizIcon.texture = null;
	}

	void MiniGameBase_MiniGameFinished(int obj)
	{
		UpdateContent(false);
	}

	void MiniGameChallengeManager_ActiveChallengesUpdated()
	{
		UpdateContent(false);
	}

    /// <summary>
    /// wasBack marks a return to this page. Only a fresh open empties the challenge scroller and
    /// resets the week, the tab and both lists. The loading overlay stays up until the game reply
    /// arrives.
    /// </summary>
    public void Show(Guid minigameId, bool showHighscores, bool wasBack)
	{
		RankingButton.SetActive(false);
		_minigameId = minigameId;
		LoadOverlay.Show();
        if (!wasBack)
        {
			ChallengeScroller.Initialize(SetChallengeElementAction, new List<MiniGameChallenge>(), ChallengeElementPrefab, false, (int)contentslider.ScrollerEndPoint);
		}


		Singleton<MiniGameManager>.Instance.GetMiniGame(minigameId, (game) => {
			// A null game only hides the overlay. A game whose id differs from the one this call
			// asked for is ignored, and the overlay stays up.
			if (game == null)
				LoadOverlay.Hide();
			if(game != null && game.Id == minigameId)
			{
				LoadOverlay.Hide();
				_miniGame = game;
				SetHeader();

				StartQuizButtonBackground.color = ColorManager.ParseHex(_miniGame.BackgroundColor);

				Think.Analytics.AnalyticsLogger.QuizView(minigameId, _miniGame.GameTypeEnum, _miniGame.GameTypeEnum);

				_extras = _miniGame.GetQuizExtras<ClubQuizExtras>();

				// The ranking button stays hidden for QUICKIE games and shows for all other types.
				RankingButton.SetActive(_miniGame.GameTypeEnum != MiniGameTypes.QUICKIE);

                if(!wasBack)
                {
					_currentHighscoreWeek = 0;

					contentslider.Init();

                    // The tab handler is cleared before the reset to the first tab and attached
                    // after it, so the reset runs with no handler attached.
                    simpletabs.ClearOnTabChanged();
					simpletabs.ChangeTab(0);
					simpletabs.SetOnTabChanged(TabChanged);

					SetHighscoreList();
					SetChallengeList();
				}

				Singleton<BackButton>.Instance.OverrideBackButtonColor(GetColor(_miniGame.HeaderFontColor));
				ContentLoaded();
			}
		});
	}

	public void VelravelReadMoreClick()
	{
		if (_miniGame.GameTypeEnum == MiniGameTypes.VELRAVEL)
		{
			VelravelQuizExtras extras = _miniGame.GetQuizExtras<VelravelQuizExtras>();
			Singleton<ThinkWebView>.Instance.OpenURL(extras.ReadMoreURL);
		}
	}

	/// <summary>
	/// Does nothing until the game has loaded. Otherwise it logs two start events and passes the
	/// game to the manager.
	/// </summary>
	public void StartMiniGamTap()
	{
		if (_miniGame != null)
		{
			AnalyticsLogger.QuizStart(_miniGame.Id, _miniGame.GameTypeEnum, _miniGame.GameTypeEnum);
			AnalyticsLogger.QuizStartFromQuizPage(_miniGame.Id, _miniGame.GameTypeEnum, _miniGame.GameTypeEnum);
			Singleton<MiniGameManager>.Instance.StartMinigameNew(_miniGame);
		}
	}

	Color GetColor(string color)
	{
		return ColorManager.ParseHex(color);
	}

	void TabChanged(int from, int to)
	{
	}

	public override void HidePage()
	{
		if(AppStateManager.ApplicationIsQuitting == false)
		{
			base.HidePage();
		}
	}

	void UpdateContent(bool resetScrollerPosition)
	{
		// Both event handlers end up here. Before the first game loads, _miniGame is null and the
		// refresh is skipped.
		if (_miniGame != null)
		{
			Singleton<BackButton>.Instance.OverrideBackButtonColor(GetColor(_miniGame.HeaderFontColor));
			SetHighscoreList();
			SetChallengeList();
		}
	}

	public void NextWeekClick()
	{
		// Week 0 is the newest, so moving forward stops there. Each LastWeekClick goes one more
		// week back.
		if(_currentHighscoreWeek > 0)
		{
			_currentHighscoreWeek--;
			SetHighscoreList();
			SetWeekButtonTexts();
		}
	}

	public void LastWeekClick()
	{
		_currentHighscoreWeek++;
		SetHighscoreList();
		SetWeekButtonTexts();
	}

	void SetWeekButtonTexts()
	{
		// The three labels show the week before, the chosen week and the week after. Example: at
		// week 1, the previous label is the date two weeks back, the current one reads last week,
		// and the next one reads this week. At week 0 the next button is hidden and its label is
		// not updated.
		NextWeekButton.SetActive(_currentHighscoreWeek > 0);

		if(_currentHighscoreWeek == 0)
		{
			PreviousWeekText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_HIGHSCORE_LAST_WEEK").ToUpper();
			CurrentWeekText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_HIGHSCORE_THIS_WEEK").ToUpper();
		}
		else if (_currentHighscoreWeek == 1)
		{
			PreviousWeekText.text = GetWeekDay(_currentHighscoreWeek + 1);
			CurrentWeekText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_HIGHSCORE_LAST_WEEK").ToUpper();
			NextWeekText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_HIGHSCORE_THIS_WEEK").ToUpper();
		}
		else if (_currentHighscoreWeek == 2)
		{
			PreviousWeekText.text = GetWeekDay(_currentHighscoreWeek + 1);
			CurrentWeekText.text = GetWeekDay(_currentHighscoreWeek);
			NextWeekText.text = Singleton<LanguageManager>.Instance.GetString("MINIGAME_HIGHSCORE_LAST_WEEK").ToUpper();
		}
		else
		{
			PreviousWeekText.text = GetWeekDay(_currentHighscoreWeek + 1);
			CurrentWeekText.text = GetWeekDay(_currentHighscoreWeek);
			NextWeekText.text = GetWeekDay(_currentHighscoreWeek - 1);
		}
	}

	string GetWeekDay(int weeksAgo)
	{
        // Takes the moment 7 × weeksAgo days before the current UTC time and passes it to
        // LastMonday. The result is formatted day first for Danish users, and month first in
        // British English for everyone else.
        DateTime date = Think.Common.DateTimeExtension.LastMonday(DateTime.UtcNow.AddDays(-7 * weeksAgo));

		if (Singleton<UserManager>.Instance.CurrentUser.LanguageId == GameConstants.LanguageId_DANISH)
        {
            System.Globalization.CultureInfo kulturInfo = new System.Globalization.CultureInfo("da-DK");
            
			return date.ToString("d MMMM", kulturInfo).ToUpper();
        }

        System.Globalization.CultureInfo otherlocale = new System.Globalization.CultureInfo("en-GB");
		return date.ToString("MMMM, d", otherlocale).ToUpper();
	}

	void SetHighscoreList()
	{
		SetNoContentStringHighscore(string.Empty);
		List<MiniGameHighscore> list = new List<MiniGameHighscore>();
		// Starting with an empty list clears the previous week's scores while the new ones load.
		LastWeekScroller.Initialize(SetHighscoreElementAction, list.Distinct(), HighscorePrefab, false, (int)contentslider.ScrollerEndPoint);

		// The week is copied so the reply can be compared with the week selected by the time it
		// arrives.
		int week = _currentHighscoreWeek;
		Singleton<MiniGameHighscoreManager>.Instance.GetHighscoresForMiniGameForWeek(_miniGame.Id, week, (scores) =>
		{
			// A reply for a week the user has since left is dropped.
			if (week != _currentHighscoreWeek)
				return;
			if(scores.Count == 0)
			{
				// The empty message for this week differs from the one for earlier weeks. The
				// scroller is still rebuilt with the empty list.
				SetNoContentStringHighscore(week == 0 ? Singleton<LanguageManager>.Instance.GetString("HIGHSCORES_THIS_NONE").ToUpper() : Singleton<LanguageManager>.Instance.GetString("HIGHSCORES_LAST_NONE").ToUpper());
			}
		    // Sorted by highest score first, and each card receives its index in this order.
		    scores = scores.OrderByDescending(x => x.Score).ToList();
			LastWeekScroller.Initialize(SetHighscoreElementAction, scores, HighscorePrefab, false, (int)contentslider.ScrollerEndPoint);
		});

		SetWeekButtonTexts();
	}

	public void SetHighscoreElementAction(RectTransform rectTransform, object obj, int index)
	{
		var element = obj as MiniGameHighscore;
		rectTransform.GetComponent<MiniGameHighscoreFriendCard>().Init(element, index, GetColor(_miniGame.BackgroundColor));
	}

	#region Challenges
	void SetChallengeList()
	{
		SetNoContentStringChallenge(string.Empty);
		Singleton<MiniGameChallengeManager>.Instance.GetAllChallengesForMiniGame(_minigameId, (challenges) =>
		{ 
			List<MiniGameChallenge> list = new List<MiniGameChallenge>();
			foreach (var challenge in challenges)
			{
				// A challenge is kept when either its challenger or its receiver is in the friend
				// list.
				if (Singleton<FriendManager>.Instance.Friendsx.Exists(x => x.FriendId == challenge.ChallengerId || x.FriendId == challenge.ReceiverId))
				{
					list.Add(challenge);
				}
			}

			if (list.Count == 0)
			{
				SetNoContentStringChallenge(Singleton<LanguageManager>.Instance.GetString("CHALLENGES_MINIGAME_NONE").ToUpper());
			}

			ChallengeScroller.Initialize(SetChallengeElementAction, list, ChallengeElementPrefab, false, (int)contentslider.ScrollerEndPoint);
		});
	}

	public void SetChallengeElementAction(RectTransform rectTransform, object obj, int index)
	{
		var element = obj as MiniGameChallenge;
		// The element's action starts this same mini-game. The last argument is true only for
		// QUICKIE games.
		rectTransform.GetComponent<MiniGameChallengeElement>().Init(element, () => {
			StartMiniGamTap();
		}, _miniGame.GameTypeEnum == MiniGameTypes.QUICKIE);
	}

	#endregion

}
