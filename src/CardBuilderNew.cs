/*
 * Builds the lists of CardData that each feed shows: home, news, quizzes, mini-games, friends,
 * tutorial and search. Most Get methods build a new list from the singleton managers' current
 * state on every call. Only friend cards are cached. GenerateFriendsCards builds them on a
 * ThreadManager task and stores them in _friendCards, which GetCardsForFriends later filters.
 * BuildCardListAsync keeps a completion action that CheckForCompleted runs once the friend step is
 * done. Awake subscribes to the events that start these rebuilds.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Think.Common;
using Think.Data.Models;
using Think.Data.Rest;

public class CardBuilderNew : Singleton<CardBuilderNew>
{
	/// <summary>
	/// Read nowhere in the code shown.
	/// </summary>
	private List<CardData> _favoriteQuizCards = new List<CardData> ();
	/// <summary>
	/// Friend cards from the last finished GenerateFriendsCards run. The field is replaced as a
	/// whole, never changed in place.
	/// </summary>
	private List<CardData> _friendCards = new List<CardData> ();

	private bool _quizzezDone;
	private bool _miniGamesDone;
	/// <summary>
	/// Set to true when the friend step finishes and never set back. Any later call to
	/// CheckForCompleted with a pending action therefore fires it at once.
	/// </summary>
	private bool _friendDone;

	/// <summary>
	/// Raised only from the completion action that OnManagersHasData passes in, so subscribers hear
	/// about the build that follows manager data.
	/// </summary>
	public static event Action CardListsGenerated;

	/// <summary>
	/// Only one action is kept. If a second call to BuildCardListAsync comes before the first
	/// finishes, it overwrites the first action, and only the second runs.
	/// </summary>
	private Action _completedAction;

	public void BuildCardListAsync (Action completedAction, Guid? categoryId = null)
	{
		BuildCardListAsync (new List<ThinkCardType> (), completedAction, categoryId);
	}

	/// <summary>
	/// Neither types nor categoryId affects the build; it stores the action and starts the friend
	/// step.
	/// </summary>
	public void BuildCardListAsync (List<ThinkCardType> types, Action completedAction, Guid? categoryId = null)
	{
		_completedAction = completedAction;
		GenerateCards ();
	}

	/// <summary>
	/// Rebuilds on the AppStateManager.ManagersHaveData event. The bool argument is ignored.
	/// </summary>
	private void OnManagersHasData (bool obj)
	{
		BuildCardListAsync (new List<ThinkCardType> (), () => {
			if (CardListsGenerated != null)
				CardListsGenerated ();
		}, null);
	}

	/// <summary>
	/// The action is cleared after it runs, so later friend updates that reach this method don't
	/// fire it again.
	/// </summary>
	private void CheckForCompleted ()
	{
		if (_friendDone && _completedAction != null) {
			_completedAction ();
			_completedAction = null;
		}
	}

	public void GenerateCards ()
	{
		GenerateFriendsCards ();
	}

	public void BuildFavoritesList ()
	{
	}

	protected override void Awake ()
	{
		base.Awake ();
		// Both subscriptions are to static events. They are set up once, when the singleton wakes.
		FriendManager.FriendDataUpdated += UpdateFriend;
		AppStateManager.ManagersHaveData += OnManagersHasData;
	}

	public void UpdateFriend ()
	{
		GenerateFriendsCards ();
	}

	private void GenerateFriendsCards ()
	{
		// With no friend list the step counts as done at once.
		if (FriendManager.Instance.Friendsx != null) {
			// Cards are collected in a local list and assigned to _friendCards only at completion.
			// Readers keep the previous full list until then, never a half-built one.
			var tempFriendCards = new List<CardData> ();

			Singleton<ThreadManager>.Instance.AsyncTask (() => {
				DebugManager.Log ("Generating friends and the list is null ?: " + (FriendManager.Instance.Friendsx == null));
				foreach (Friend x in FriendManager.Instance.Friendsx) {
					if (x == null)
						DebugManager.Log ("FRIEND IS NULL !!");
				}

				// Only friends whose State is FRIENDS get a card. Pending and incoming requests
				// are left out.
				foreach (Friend f in FriendManager.Instance.Friendsx.FindAll(x => x.State == FriendState.FRIENDS)) {
					CardData cd = new FriendCardData (f);
					tempFriendCards.Add (cd);
				}
			}, null, () => {
				// This completion callback is the only place that publishes the new list and marks
				// the step done.
				_friendCards = tempFriendCards;

				_friendDone = true;
				CheckForCompleted ();
			});
		} else {
			_friendDone = true;
			CheckForCompleted ();
		}
	}


	/// <summary>
	/// Always a single landing card, whatever the state.
	/// </summary>
	public List<CardData> GetSearchFeedList ()
	{
		return new List<CardData> (){ new LandingCardNewData () };
	}

	/// <summary>
	/// Order of cards: optional Velravel card, optional PL card, the Facebook invite card, then the
	/// single newest news item in the user's language.
	/// </summary>
	public List<CardData> GetHomeList ()
	{
		// The tap handler of each card decides what it does; this list only sets the order.
		var cards = new List<CardData>();

		if (UserManager.Instance.CurrentUser != null && MiniGameManager.Instance.HomeFeedList.Exists(x=> x.GameTypeEnum == MiniGameTypes.VELRAVEL))
		{
			// The Velravel card shows only when Danish is the user's language or one of the
			// question languages.
			if (UserManager.Instance.CurrentUser.LanguageId == GameConstants.LanguageId_DANISH || 
				UserManager.Instance.CurrentUser.QuestionLanguagesAsGuids.Contains(GameConstants.LanguageId_DANISH)) 
			{
				// Find returns the first VELRAVEL game in HomeFeedList. The Exists check above
				// ensures there is one.
				cards.Add(new VelravelCardData (MiniGameManager.Instance.HomeFeedList.Find(x=> x.GameTypeEnum == MiniGameTypes.VELRAVEL).Id));
			}
		}
		
		// The PL card needs a home-feed game with this fixed Id and English among the user's
		// question languages.
		if (UserManager.Instance.CurrentUser != null && MiniGameManager.Instance.HomeFeedList.Any(x=> x.Id == new Guid("92ddf7d3-faea-43f3-abaa-ec604a2fe873")) && 
			UserManager.Instance.CurrentUser.QuestionLanguagesAsGuids.Contains(GameConstants.LanguageId_ENGLISH))
		{
			// FirstOrDefault uses the same predicate as the Any check, so it can't return null
			// here.
			cards.Add(new PLCardData(MiniGameManager.Instance.HomeFeedList.FirstOrDefault(x=> x.Id == new Guid("92ddf7d3-faea-43f3-abaa-ec604a2fe873")).Id));
		}
		
		cards.Add (GetInviteFacebookFriendsCardNew (string.Empty));


		// A missing user gives an empty list, so no news card is added.
		var orderedNews = UserManager.Instance.CurrentUser == null
			                  ? new List<AppNewsItem> ()
			                  : AppNewsManager.Instance.CurrentNews.FindAll (x => x.LanguageId == UserManager.Instance.CurrentUser.LanguageId);
		// Sorting by ascending ticks, then reversing, puts the newest item first. OrderBy is
		// stable, so among items with equal PublishedOn, the one that comes last in CurrentNews
		// wins.
		var lateNews = orderedNews.OrderBy (x => x.PublishedOn.Ticks).Reverse ().FirstOrDefault ();
		
		if (lateNews != null)
			cards.Add (new AppNewsCardData (lateNews));

		return cards;
	}

	public List<CardData> GetNewsList ()
	{
		var cards = new List<CardData> ();

		var news = NewsManager.Instance.News;

		// Uses fixed English text for the header, unlike the localized headers elsewhere.
		cards.Add (GetNewHeaderCard ("Todays news", "Whatever"));

		// Each news string becomes a text-only card 151 high that can't be favourited or expanded.
		foreach (string n in news) {
			CardData cd = new CardData ();
			cd.FlexibleCondensedA = n;
			cd.FlexibleCondensedASettings = new FlexibleCardObjectSettings ();
			cd.FlexibleCondensedASettings.SetTransform (Alignment.CENTER, 40, 600, 0.0f, 45.0f);
			cd.FlexibleCondensedASettings.Color = "#F4F4F4";
			cd.FlexibleCondensedASettings.FontSize = 36;
			cd.FlexibleCondensedASettings.TextAlignment = TextAnchor.UpperCenter;
			cd.AdjustedHeight = 151;
			cd.Height = 151;
			cd.CanFavorite = false;
			cd.CanExpand = false;
			cards.Add (cd);

		}
		return cards;
	}

	/// <summary>
	/// Makes the section header card: a condensed title, smaller body text and a colour box, all
	/// 151 high. GetHomeListWithOnboarding, GetExploreNewTopicsList and
	/// GetCardsForChallengedMiniGames repeat this layout inline, so a layout change must be made in
	/// all four places.
	/// </summary>
	private CardData GetNewHeaderCard (string header, string content)
	{
		var newData = new CardData (){ CanFavorite = false, Color = "#ffffff00" };

		newData.FlexibleCondensedA = header;
		newData.FlexibleCondensedASettings = new FlexibleCardObjectSettings ();
		newData.FlexibleCondensedASettings.SetTransform (Alignment.CENTER, 40, 600, 0.0f, 45.0f);
		newData.FlexibleCondensedASettings.Color = "#F4F4F4";
		newData.FlexibleCondensedASettings.FontSize = 36;
		newData.FlexibleCondensedASettings.TextAlignment = TextAnchor.UpperCenter;

		newData.FlexibleNormalA = content;
		newData.FlexibleNormalASettings = new FlexibleCardObjectSettings ();
		newData.FlexibleNormalASettings.SetTransform (Alignment.CENTER, 24, 600, 0.0f, 91.0f);
		newData.FlexibleNormalASettings.Color = "#F4F4F4";
		newData.FlexibleNormalASettings.FontSize = 20;
		newData.FlexibleNormalASettings.TextAlignment = TextAnchor.UpperCenter;

		newData.ColorBoxA = "#F4F4F4";
		newData.ColorBoxASettings = new FlexibleCardObjectSettings ();
		newData.ColorBoxASettings.SetTransform (Alignment.CENTER, 1, 100, 0.0f, 131.0f);

		newData.AdjustedHeight = 151;
		newData.Height = 151;
		newData.CanExpand = false;

		return newData;
	}

	public List<CardData> GetHomeListWithOnboarding ()
	{
		var cards = new List<CardData> ();

		// Relevant topics come first and profile-view topics follow. Only the first six of the
		// combined list are kept. For example, four relevant and five profile topics give the four
		// plus two profile topics.
		var topics = new List<TopicContent> (TopicManager.Instance.RelevantDataForUserList);
		topics.AddRange (TopicManager.Instance.ProfileViewList);
		topics = topics.Take (6).ToList ();
		Topic topic = null;
		foreach (var content in topics) {
			// A topic the user follows gets a reason line formatted with its title; any other
			// topic gets an empty reason.
			topic = TopicManager.Instance.FollowedTopics.Find(x => x.Id == content.TopcId);

			if (topic != null) {
				TopicContentCardData data = new TopicContentCardData (content, string.Format (LanguageManager.Instance.GetString ("HOME_VIEW_DISPLAY_REASON"), topic.Title));
				cards.Add (data);
			} else {
				TopicContentCardData data = new TopicContentCardData (content, string.Empty);
				cards.Add (data);
			}
		}

		var pickCard = new PickTopicsCard ();
		cards.Add (pickCard);


		var newData = new CardData (){ CanFavorite = false, Color = "#ffffff00" };

		newData.FlexibleCondensedA = LanguageManager.Instance.GetString ("HOME_TAB_TODAYS_HEADER").ToUpper ();
		newData.FlexibleCondensedASettings = new FlexibleCardObjectSettings ();
		newData.FlexibleCondensedASettings.SetTransform (Alignment.CENTER, 40, 600, 0.0f, 45.0f);
		newData.FlexibleCondensedASettings.Color = "#F4F4F4";
		newData.FlexibleCondensedASettings.FontSize = 36;
		newData.FlexibleCondensedASettings.TextAlignment = TextAnchor.UpperCenter;

		newData.FlexibleNormalA = LanguageManager.Instance.GetString ("HOME_TAB_TODAYS_CONTENT");
		newData.FlexibleNormalASettings = new FlexibleCardObjectSettings ();
		newData.FlexibleNormalASettings.SetTransform (Alignment.CENTER, 24, 600, 0.0f, 91.0f);
		newData.FlexibleNormalASettings.Color = "#F4F4F4";
		newData.FlexibleNormalASettings.FontSize = 20;
		newData.FlexibleNormalASettings.TextAlignment = TextAnchor.UpperCenter;

		newData.ColorBoxA = "#F4F4F4";
		newData.ColorBoxASettings = new FlexibleCardObjectSettings ();
		newData.ColorBoxASettings.SetTransform (Alignment.CENTER, 1, 100, 0.0f, 131.0f);

		newData.AdjustedHeight = 151;
		newData.Height = 151;
		newData.CanExpand = false;
		// Inserted at index 0, so the final order is header, up to six topic cards, then the
		// pick-topics card.
		cards.Insert (0, newData);

		return cards;
	}

	public List<CardData> GetExploreNewTopicsList ()
	{
		var cards = new List<CardData> ();

		// Gets one card per game in FeedMatchesList, after the header inserted at index 0.
		var cats = MiniGameManager.Instance.FeedMatchesList;

		foreach (MiniGame cat in cats) {
			cards.Add (new MiniGameCardData (cat, true, string.Empty));
		}

		var newData = new CardData (){ CanFavorite = false, Color = "#ffffff00" };

		newData.FlexibleCondensedA = LanguageManager.Instance.GetString ("MINIGAMES_TAB_EXPLORE_HEADER").ToUpper ();
		newData.FlexibleCondensedASettings = new FlexibleCardObjectSettings ();
		newData.FlexibleCondensedASettings.SetTransform (Alignment.CENTER, 40, 600, 0.0f, 45.0f);
		newData.FlexibleCondensedASettings.Color = "#F4F4F4";
		newData.FlexibleCondensedASettings.FontSize = 36;
		newData.FlexibleCondensedASettings.TextAlignment = TextAnchor.UpperCenter;

		newData.FlexibleNormalA = LanguageManager.Instance.GetString ("MINIGAMES_TAB_EXPLORE_CONTENT");
		newData.FlexibleNormalASettings = new FlexibleCardObjectSettings ();
		newData.FlexibleNormalASettings.SetTransform (Alignment.CENTER, 24, 600, 0.0f, 91.0f);
		newData.FlexibleNormalASettings.Color = "#F4F4F4";
		newData.FlexibleNormalASettings.FontSize = 20;
		newData.FlexibleNormalASettings.TextAlignment = TextAnchor.UpperCenter;

		newData.ColorBoxA = "#F4F4F4";
		newData.ColorBoxASettings = new FlexibleCardObjectSettings ();
		newData.ColorBoxASettings.SetTransform (Alignment.CENTER, 1, 100, 0.0f, 131.0f);

		newData.AdjustedHeight = 151;
		newData.Height = 151;
		newData.CanExpand = false;
		cards.Insert (0, newData);

		return cards;
	}

	public List<CardData> GetCardsForChallengedMiniGames (List<MiniGame> games, List<MiniGameChallenge> challenges)
	{
		var data = new List<CardData> ();

		var friends = new List<Friend> ();

		foreach (MiniGame game in games) {
			// Uses the first challenge for each game. A game without a challenge, or whose
			// challenger is not in Friendsx, gets no card.
			MiniGameChallenge challenge = challenges.Find (x => x.MiniGameId == game.Id);

			if (challenge != null) {
				Friend friend = FriendManager.Instance.Friendsx.Find (x => x.FriendId == challenge.ChallengerId);

				if (friend != null) {
					data.Add (new MiniGameCardData (game, true, string.Format (LanguageManager.Instance.GetString ("MINIGAME_CARD_CHALLENGE_REASON"),
						friend.FullName)));
					// Each challenger is listed once, however many games they challenged the user
					// in. The header text uses this list.
					if (!friends.Contains (friend))
						friends.Add (friend);
				}
			}
		}

		if (data.Count > 0) {
			var newData = new CardData (){ CanFavorite = false, Color = "#ffffff00" };

			newData.FlexibleCondensedA = LanguageManager.Instance.GetString ("MINIGAMES_TAB_CHALLENGES_HEADER").ToUpper ();
			newData.FlexibleCondensedASettings = new FlexibleCardObjectSettings ();
			newData.FlexibleCondensedASettings.SetTransform (Alignment.CENTER, 40, 600, 0.0f, 45.0f);
			newData.FlexibleCondensedASettings.Color = "#F4F4F4";
			newData.FlexibleCondensedASettings.FontSize = 36;
			newData.FlexibleCondensedASettings.TextAlignment = TextAnchor.UpperCenter;

			string names = string.Empty;
			// Only the first two challengers are named. For example, with Ann, Bo and Cy the text
			// is "Ann <and> Bo", and Cy is left out.
			if (friends.Count >= 2) {
				names = friends [0].FullName + " " + LanguageManager.Instance.GetString ("__AND") + " " + friends [1].FullName;
			}
			if (friends.Count == 1) {
				names = friends [0].FullName;
			}

			newData.FlexibleNormalA = string.Format (LanguageManager.Instance.GetString ("MINIGAMES_TAB_CHALLENGES_CONTENT"), names);
			newData.FlexibleNormalASettings = new FlexibleCardObjectSettings ();
			newData.FlexibleNormalASettings.SetTransform (Alignment.CENTER, 24, 600, 0.0f, 91.0f);
			newData.FlexibleNormalASettings.Color = "#F4F4F4";
			newData.FlexibleNormalASettings.FontSize = 20;
			newData.FlexibleNormalASettings.TextAlignment = TextAnchor.UpperCenter;

			newData.ColorBoxA = "#F4F4F4";
			newData.ColorBoxASettings = new FlexibleCardObjectSettings ();
			newData.ColorBoxASettings.SetTransform (Alignment.CENTER, 1, 100, 0.0f, 131.0f);

			newData.AdjustedHeight = 151;
			newData.Height = 151;
			newData.CanExpand = false;

			data.Insert (0, newData);

			// The header is added only when at least one challenge card exists; otherwise the
			// result is an empty list.
			return data;
		} else
			return new List<CardData> ();
	}

	public List<CardData> GetQuizList ()
	{
		var data = new List<CardData> ();

		// Needs a current user; the season card always comes first.
		data.Add (new SeasonCardData (UserManager.Instance.CurrentUser.CurrentSeason));

		var tags = TagManager.Instance.QuizListTags;

		var cats = new List<CardData> ();

		// Builds one category card per online quiz. The same card object can then appear under
		// several tags.
		foreach (var cat in CategoryManager.Instance.OnlineQuizzesList) {
			cats.Add (new CategoryCardData (cat));
		}

		foreach (string s in tags) {
			var correctQuizzesCardData = new List<CardData> ();
			// Go through the quizzes and check for any tags, if found also add to the list.
			foreach (CardData cat in cats) {
				if (cat.Tags.Contains (s)) {
					correctQuizzesCardData.Add (cat);
				}
			}

			// A tag needs at least three matching categories. A tag with five matches gives a
			// header, the first three cards and a see-all card that holds all five. A tag with two
			// matches is skipped.
			if (correctQuizzesCardData.Count > 2) {
				data.Add (new StandardHeaderCardData ("#" + s));
				foreach (var d in correctQuizzesCardData.Take(3)) {
					data.Add (d);
				}
				data.Add (new SeeAllQuizzesCardData (correctQuizzesCardData));
			}
		}

		return data;
	}

	public List<CardData> GetTutorialList (Category cat)
	{
		// "{0}" is replaced with the user's first name before ToUpper, so the name is upper-cased
		// as well. A current user is needed.
		var data = new List<CardData> () {
			new HelpCardData (LanguageManager.Instance.GetString ("TUTORIAL_CARD_HEADER").Replace ("{0}",
				UserManager.Instance.CurrentUser.FirstName).ToUpper (), LanguageManager.Instance.GetString ("TUTORIAL_CARD_CONTENT"), "tutorialInitial"),
			new CategoryCardData (cat)
		};

		return data;
	}

	public List<CardData> GetCardsForFriends (List<Friend> friends, string header = "")
	{
		var tempData = new List<CardData> ();
		// Matches the cached friend cards to the given friends by comparing FriendId as a string
		// with AssociatedId. For FriendCardData, AssociatedId is that same FriendId string. Until
		// the first friend build finishes, this finds nothing.
		tempData = _friendCards.FindAll (x => friends.Exists (y => y.FriendId.ToString () ==
		x.AssociatedId ()));
		tempData.Add (GetInviteFacebookFriendsCardNew (string.Empty));

		// Each incoming request is inserted at the front, so requests end up in reverse Friendsx
		// order. For example, incoming A then B gives B, A, then the friend cards and the invite
		// card.
		foreach (Friend f in FriendManager.Instance.Friendsx) {
			if (f.State == FriendState.INCOMING)
				tempData.Insert (0, new FriendRequestCardData (f));
		}

		// The header is inserted last, so it always sits above the request cards.
		if (!string.IsNullOrEmpty (header))
			tempData.Insert (0, new StandardHeaderCardData (header));

		return tempData;
	}

	public CardData GetHeaderCard (string header)
	{
		return new StandardHeaderCardData (header);
	}

	public List<CardData> GetCardsForCategories (List<Category> cats)
	{
		var data = new List<CardData> ();

		foreach (Category c in cats)
			data.Add (new CategoryCardData (c));

		return data;
	}

	/// <summary>
	/// A case-insensitive substring match, first on SearchStrings, then on Tags. A card is added at
	/// most once. Both lists must be non-null. An empty query matches every card that has at least
	/// one string.
	/// </summary>
	private List<CardData> SearchCardList (string querry, List<CardData> list)
	{
		var data = new List<CardData> ();
		var lowerQuerry = querry.ToLower ();
		foreach (CardData c in list) {
			bool added = false;
			// Check the search strings.
			foreach (var s in c.SearchStrings) {
				if (s.ToLower ().Contains (lowerQuerry)) {
					data.Add (c);
					added = true;
					break;
				}
			}

			// Tags are checked only when no search string matched, which keeps a card from being
			// added twice.
			if (!added) {
				foreach (var s in c.Tags) {
					if (s.ToLower ().Contains (lowerQuerry)) {
						data.Add (c);
						break;
					}
				}
			}
		}

		return data;
	}

	public CardData GetInviteFacebookFriendsCardNew (string querry)
	{
		return new InviteFBFriendsCardData (querry);
	}
}
