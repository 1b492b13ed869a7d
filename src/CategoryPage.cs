/*
 * Fills a category detail page from a Category and lets the player start a ranked, unranked or
 * tutorial match, or challenge a friend, from it. Show is the entry point: a shell category is
 * fetched first and Show is re-entered with the full one, after which header, icon, colours,
 * friend avatars and the friend list are set and ContentLoaded is called. The friend list is
 * rebuilt through friendScroller.Initialize with one of three element setup callbacks, depending
 * on whether the list is plain, searched or emptied on hide. Search state lives in _isSearching,
 * _isEditing and SearchField.text, and FriendDataUpdated refreshes the list only while no search
 * is open.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SVGImporter;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using Think.Data;
using Think.Analytics;
using Think.Common;

public class CategoryPage : Page {
    /// <summary>
    /// The category currently shown, read by the match, challenge and author handlers and by the
    /// shell fetch callback.
    /// </summary>
    private Category category;

    public PageContentSlider contentSlider;

    public Image VerifiedImg;
    public SVGImage VerifiedImgSVG;

    public SVGImage CategoryIcon;
    public RawImage CategoryImage;

    public Text SubHeader;
    public Text Author;
    public Text NoFriendsTutorial;

    public SimpleScroller friendScroller;
    public GameObject friendPrefab; // Contains FindFriendsElement

    public GameObject RankedButton;
    public GameObject UnrankedButton;
    public GameObject TutorialButton;

    public List<RawImage> friendsPlayedImages;
    public Text playedByNoFriendsText;
    public Text playedByText;

    public InputField SearchField;
    public GameObject SearchPlaceholderObject;
    public GameObject CloseSearchButton;
    public RectTransform SearchButton;
    /// <summary>
    /// Set when WaitForScroller opens the search field and cleared by HeaderClick or a later Show;
    /// it gates late server results and friend-data refreshes.
    /// </summary>
    bool _isSearching = false;
    /// <summary>
    /// Tracks whether the search field is being edited, so ClearSearch knows whether to focus the
    /// field again or show the placeholder.
    /// </summary>
    bool _isEditing = false;

    public RectTransform FriendsOverlayBackground;
    public GameObject FriendSection;

    public Text QuestionsHadText;
    public LoadingBarStartUp QuestionsHadProgressBar;

    [Header("Background animation")]
    private IEnumerator _fadeBackground;
    public float BG_animTime;
    public float BG_animWaitTime;
    public AnimationCurve BG_sizeCurve;

    public PageLoadOverlay LoadOverlay;

    /// <summary>
    /// Cleared once the friend list is first built in Show and set again in HidePage.
    /// </summary>
    bool _block = true;

    /// <summary>
    /// The list last handed to friendScroller; OnEndEdit reuses it to redraw the scroller with
    /// query-aware elements.
    /// </summary>
    List<Friend> _currentInitiatedList = new List<Friend>();

    void Start() { }

    public void Show(Category _category)
    {
        AnalyticsLogger.QuizView(_category.Id, "Online", string.Empty);

        // Hidden up front so that when Show is re-entered with the fetched category, the overlay
        // raised for its shell is cleared.
        LoadOverlay.Hide();

        // A shell category carries too little data to render, so the overlay stays up while the
        // full category is fetched by Id and language, and Show is then re-entered with the
        // result.
        if (_category.IsShell) {
            LoadOverlay.Show();
            category = _category;

            Singleton< CategoryManager >.Instance.GetCategoryNew(_category.Id, _category.LanguageId, (cat) => {
                // The fetched category is only shown if its Id still matches the category the page
                // was last asked for, so a late response never overwrites a different category.
                if (cat == null || cat.Id == category.Id) { // Make sure that the user hasn't switched category while we were fetching the category
                    if (cat != null) {
                        Show(cat);
                    }
                    else {
                        // On a missing category only a warning is logged and the overlay shown
                        // above stays visible.
                        DebugManager.LogWarning("Error, could not find category !");             
                    }
                }
            });

            return;
        }

        // The scroll distance of the list the user came from is logged with the show event, as
        // Standard from the quiz scroller and as Other from search.
        if (Singleton<NavigationManager>.Instance.CurrentViewType == Views.ScrollerQuiz) {
			
			long v = (long)((ScrollerViewQuiz)((Singleton< NavigationManager >.Instance.GetView(Views.ScrollerQuiz)))).thisScroller.GetScrolledAmount;
			
			AnalyticsLogger.LogCategoryShow(AnalyticsKeys.CategoryShowhActionTypes.Standard, _category.Id.ToString(), v);
			
        } else if(Singleton< NavigationManager >.Instance.CurrentViewType == Views.ScrollerSearch) { 
			ScrollerViewSearch cc= ((ScrollerViewSearch)(Singleton< NavigationManager >.Instance.CurrentView));
			AnalyticsKeys.CategoryShowhActionTypes bb=  AnalyticsKeys.CategoryShowhActionTypes.Other;
			long v = (long)((ScrollerViewSearch)(((Singleton< NavigationManager >.Instance.GetView(Views.ScrollerSearch)))) ).thisScroller.GetScrolledAmount;
				
			AnalyticsLogger.LogCategoryShow(bb, _category.Id.ToString(), v);
        }

		// Uses the raster verified badge when one is assigned, otherwise the SVG badge.
		if(VerifiedImg!=null){
			VerifiedImg.gameObject.SetActive(_category.Verified);
		}else
			VerifiedImgSVG.gameObject.SetActive(_category.Verified);

		category = _category;

		Header.text = category.Title.ToUpper ();

		// Three icon cases: no URL uses a built-in vector icon, a URL already stored as a local
		// vector asset uses that asset, and any other URL is downloaded into the RawImage.
		if(String.IsNullOrEmpty(category.IconURL)) {
            CategoryIcon.vectorGraphics = Singleton<GraphicsResourceManager>.Instance.GetIcon(category.IsAuthorPelbenix ? "pelbenix-logo" : "ball");
            CategoryIcon.gameObject.SetActive(true);
            CategoryImage.gameObject.SetActive(false);
        } else if(Singleton<GraphicsResourceManager>.Instance.ExistsAsset(category.IconURL)) {
			// We have already downloaded the icon, and saved it to the local vector resources
			CategoryIcon.vectorGraphics =  Singleton<GraphicsResourceManager>.Instance.GetIcon(category.IconURL);
			CategoryIcon.gameObject.SetActive(true);
			CategoryImage.gameObject.SetActive (false);
			
		} else {
			CategoryIcon.gameObject.SetActive(false);
            // A transparent fill stands in during the download, and the RawImage is switched on
            // only when the callback reports success.
            CategoryImage.texture = Singleton<ImageManager>.Instance.fillrect_invis;

            Singleton<ImageManager>.Instance.GetImageStaqndard(category.IconURLFull, CategoryImage, (succeded) => {
                if(succeded) CategoryImage.gameObject.SetActive(true);
            });
		}
	
        // A category colour in hex sets the header background; without one the theme background
        // colour is used.
        if(!string.IsNullOrEmpty(category.Color))
            HeaderBackgroundColor = ColorManager.ParseHex(category.Color);
        else
            HeaderBackgroundColor = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Background);

        // Description wins over Tagline; with both empty the subheader is blank.
        SubHeader.text = string.IsNullOrEmpty(category.Description) ? (string.IsNullOrEmpty(category.Tagline) ? string.Empty : category.Tagline) : category.Description;


        // A null or whitespace author name leaves the author label empty.
        if (!category.AuthorUserName.IsNullOrWhiteSpace()) {
            Author.text = category.AuthorUserName;
        } else {
            Author.text = string.Empty;
        }

        // Until the match tutorial is done, the friend section and ranked button are hidden and
        // the tutorial button and hint take their place; RandomTap and AuthorLinkClick check the
        // same tutorial flag.
        if (Singleton<TutorialManager>.Instance.HasHadTutorial(TutorialType.match_overall)) {
            FriendSection.SetActive(true);
            RankedButton.SetActive(true);
            TutorialButton.gameObject.SetActive(false);
            NoFriendsTutorial.gameObject.SetActive(false);
        } else {
            FriendSection.SetActive(false);
            RankedButton.SetActive(false);
            TutorialButton.gameObject.SetActive(true);
            NoFriendsTutorial.gameObject.SetActive(true);
            friendScroller.gameObject.SetActive(false);
        }

        // Set galactivity images
        List<Guid> friendIDs = new List<Guid>();
        // Collects match activities by other users in this category; their distinct actor Ids,
        // filtered against the friend list, give the friends who have played it.
        List<Activity> matchActivity = new List<Activity>();
        foreach(Activity a in Singleton<ActivityManager>.Instance.ActivityLog.Where(x=>x.Type == ActivityType.Match)) {
            if(a.ActorId != UserManager.MyUserId && a.Object != null && (ActivityMatch)a.Object != null && ((ActivityMatch)a.Object).CategoryId == category.Id) {
                matchActivity.Add(a);
            }
        }
        friendIDs.AddRange(matchActivity.Select(x => x.ActorId).Distinct());


        List <Friend> playedByfriends = Singleton< FriendManager >.Instance.Friendsx.Where(x => friendIDs.Contains(x.FriendId)).ToList();

        // Slot i shows the i-th such friend: with 2 friends and 4 slots, slots 0 and 1 load
        // avatars and slots 2 and 3 have their parent hidden. Friends beyond the slot count are
        // not shown.
        for (int i = 0; i < friendsPlayedImages.Count; i ++){
            if(i < playedByfriends.Count) {
                Singleton< ImageManager >.Instance.GetImageStaqndard(playedByfriends[i].ImageUrlFull, ImageSetting.IsProfileImage, friendsPlayedImages[i]);
                friendsPlayedImages[i].transform.parent.gameObject.SetActive(true);
            } else {
                friendsPlayedImages[i].transform.parent.gameObject.SetActive(false);
            }
        }
        // Shows category.Plays, the category's total play count, as formatted by the language
        // manager.
        playedByText.text = Singleton<LanguageManager>.Instance.FormatCashValue(category.Plays);

        // Search state is reset on each Show, but only once the tutorial is done, since the friend
        // list is built only in that case.
        if (Singleton<TutorialManager>.Instance.HasHadTutorial(TutorialType.match_overall)) {
            _isSearching = false;

            SearchField.text = string.Empty;
            SearchPlaceholderObject.SetActive(true);
            SearchField.gameObject.SetActive(false);
            CloseSearchButton.SetActive(false);

            InitFriendListStart();
        }

        // An empty string is passed when the category has no background image URL.
        contentSlider.Init( ColorManager.ParseHex(category.Color), category.ImageURLFull.IsNullOrWhiteSpace() ? string.Empty : category.ImageURLFull, ImageManager.ImgType.pagebackground, CanAdjustPosition);
        
        ContentLoaded();
    }

    /// <summary>
    /// Passed to contentSlider.Init as a callback; it always allows position adjustment.
    /// </summary>
    bool CanAdjustPosition() {
        return true;
    }

    /// <summary>
    /// Builds the friend list for a freshly shown page from the sorted friends, starts it at zero
    /// and clears _block.
    /// </summary>
    void InitFriendListStart() {
        _currentInitiatedList = Singleton< FriendManager >.Instance.GetSortedFriends(true);
        // An entry for the current user, with empty names and STRANGER state, is appended at the
        // end of every friend list built on this page except the emptied one.
        _currentInitiatedList.Add(new Friend(){FriendId = Singleton<UserManager>.Instance.CurrentUser.Id, FirstName = string.Empty, LastName = string.Empty, State = FriendState.STRANGER});
        friendScroller.gameObject.SetActive(true);
        friendScroller.Initialize(SetFriendElementContent, _currentInitiatedList, friendPrefab, true, (int)contentSlider.ScrollerEndPoint, true, null);
        _block = false;
    }

    /// <summary>
    /// Same rebuild as InitFriendListStart, used for refreshes and search resets; the caller picks
    /// startAtZero and _block is left unchanged.
    /// </summary>
    void InitFriendList(bool startAtZero, bool useStartPoint) {
        _currentInitiatedList = Singleton< FriendManager >.Instance.GetSortedFriends(true);
        _currentInitiatedList.Add(new Friend(){FriendId = Singleton<UserManager>.Instance.CurrentUser.Id, FirstName = string.Empty, LastName = string.Empty, State = FriendState.STRANGER});
        friendScroller.gameObject.SetActive(true);
        friendScroller.Initialize(SetFriendElementContent, _currentInitiatedList, friendPrefab, true, (int)contentSlider.ScrollerEndPoint, startAtZero, null);
    }

    /// <summary>
    /// Used on hide to reset the scroller with a null list and the invite setup callback.
    /// </summary>
    void InitEmptyList(bool startAtZero, bool useStartPoint) {
        _currentInitiatedList = null;
        friendScroller.Initialize(SetInviteFriendElementContent, _currentInitiatedList, friendPrefab, true, (int)contentSlider.ScrollerEndPoint, startAtZero, null);
        
    }

    /// <summary>
    /// Requests a random-opponent match; before the match tutorial is done, a tutorial match is
    /// requested instead with tutorial analytics labels, and isRanked is still passed through.
    /// </summary>
    public void RandomTap(bool isRanked) {
        if(Singleton< TutorialManager >.Instance.HasHadTutorial(TutorialType.match_overall)) {
            AnalyticsLogger.MatchRequest(isRanked? AnalyticsKeys.MatchActionTypes.RankedCategoryPage: AnalyticsKeys.MatchActionTypes.UnrankedCategoryPage, category.Id);
            AnalyticsLogger.QuizStart(category.Id, "Online", string.Empty);
			AnalyticsLogger.QuizStartFromQuizPage(category.Id, "Online", string.Empty);
            AnalyticsLogger.QuizOnlineStart(isRanked? "Ranked" : "Unranked");
            Singleton<MatchManager>.Instance.RequestMatch(category, isRanked, isRanked? AnalyticsKeys.MatchActionTypes.RankedCategoryPage : AnalyticsKeys.MatchActionTypes.UnrankedCategoryPage);
        } else {
            AnalyticsLogger.QuizStart(category.Id, "Online_TUTORIAL", string.Empty);
			AnalyticsLogger.QuizStartFromQuizPage(category.Id, "Online_TUTORIAL", string.Empty);
            AnalyticsLogger.QuizOnlineStart("Tutorial");
            Singleton<MatchManager>.Instance.RequestTutorialMatch(category, isRanked);
        }
    }

    /// <summary>
    /// Only ids found in the friend list with FRIENDS state start a challenge; any other tapped id
    /// is ignored.
    /// </summary>
    void PlayAgainstFriend(Guid friendId) {
        if (Singleton< FriendManager >.Instance.Friendsx.Exists(x=>x.FriendId == friendId && x.State == FriendState.FRIENDS)) {
            DebugManager.Log("Play friend");
            AnalyticsLogger.MatchRequest(AnalyticsKeys.MatchActionTypes.ChallengeCategoryPage, category.Id);
            AnalyticsLogger.QuizStart(category.Id, "Online", string.Empty);
			AnalyticsLogger.QuizStartFromQuizPage(category.Id, "Online", string.Empty);
            AnalyticsLogger.QuizOnlineStart("Challenge");
            AnalyticsLogger.QuizOnlineChallenge("CategoryPage");
            Singleton<MatchManager>.Instance.ChallengeFriend(category, friendId, AnalyticsKeys.MatchActionTypes.ChallengeCategoryPage);
        }
    }

    void FriendButtonClicked(Guid friendId) {
    }

    //OVERIIDES -------------------------------------------------------------
    public override void HidePage() {
        // Blocks and empties the friend list before the base hide runs.
        _block = true;
        InitEmptyList(false, true);
        base.HidePage();
    }

    /// <summary>
    /// The three setup callbacks differ only in the extra arguments passed to
    /// FindFriendsElement.SetUp: this one also passes the current search text, the invite one
    /// passes only true, and the plain one neither.
    /// </summary>
    void SetInviteFriendElementContentWithQuerry(RectTransform trans, object data, int list_index) {
        Friend friend = (Friend)data;
        trans.GetComponent<FindFriendsElement>().SetUp(friend, PlayAgainstFriend, true, SearchField.text);   
    }

    void SetInviteFriendElementContent(RectTransform trans, object data, int list_index) {
        Friend friend = (Friend)data;
        trans.GetComponent<FindFriendsElement>().SetUp(friend, PlayAgainstFriend, true);
    }

    void SetFriendElementContent(RectTransform trans, object data, int list_index) {
        Friend friend = (Friend)data;
        trans.GetComponent<FindFriendsElement>().SetUp(friend, PlayAgainstFriend);
    }

    void OnDisable() {
        // While the application quits, the handler stays subscribed and nothing else is reset.
        if(AppStateManager.ApplicationIsQuitting)
            return;

        // Pairs with the subscription in OnEnable, so the handler is registered only while the
        // page is enabled.
        FriendManager.FriendDataUpdated -= OnFriendrequestAccepted;

        // Avatar slots are reset to the placeholder texture so the next Show does not start with
        // the previous category's friends.
        for (int i = 0; i < friendsPlayedImages.Count; i ++){
            if(friendsPlayedImages != null && friendsPlayedImages[i] != null && Singleton< ImageManager >.Instance != null)
                friendsPlayedImages[i].texture = Singleton< ImageManager >.Instance.placeholderTexture;
        }
        Singleton<BackButton>.Instance.HideBackButton();
    }

    void OnEnable() {
        FriendManager.FriendDataUpdated += new Action(OnFriendrequestAccepted);
        base.OnEnable();
    }

    void OnFriendrequestAccepted() {
        // Friend-data updates rebuild the plain list only when no search is open and the field is
        // empty, so search results are not overwritten.
        if(!_isSearching && SearchField.text.Length == 0)
            InitFriendList(false, false);
    }

    public void SearchClick() {
        // The search field opens only after the content slider has reached its top;
        // WaitForScroller yields one frame at a time until CurrentSliderPositionNorm is 0.
        friendScroller.RollToZeroNow();
        StartCoroutine(WaitForScroller());
    }

    IEnumerator WaitForScroller() {
        while(contentSlider.CurrentSliderPositionNorm != 0) {
            yield return false;
        }

        _isSearching = true;
        SearchPlaceholderObject.SetActive(false);
        SearchField.gameObject.SetActive(true);

        // A synthetic pointer click focuses the input field, so editing starts without a second
        // tap.
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(SearchField.gameObject, pointer, ExecuteEvents.pointerClickHandler);

        _isEditing = true;
        SearchField.text = string.Empty;
    }

    public void OnSearchInputChanged() {
        if (SearchField.text.Length > 0) {
            CloseSearchButton.SetActive(true);
        } else {
            CloseSearchButton.SetActive(false);
        }

        // Three or more characters add a server search to the local match, one or two characters
        // filter local friends only, and an empty field restores the plain list. For "ann",
        // friends whose full or team name contains "ann", ignoring case, are listed first.
        if (SearchField.text.Length >= 3) {
            AnalyticsLogger.Search("Challenge: Opponent", SearchField.text);
            string q = SearchField.text.ToLower();
            List<Friend> results = new List<Friend>();

            foreach (Friend f in Singleton<FriendManager>.Instance.GetSortedFriends(true)) {
                if (f.FullName.ToLower().Contains(q) || f.TeamName.ToLower().Contains(q)) {
                    results.Add(f);
                }
            }
            
            Singleton<FriendManager>.Instance.SearchNewFriends( SearchField.text, () => { }, (resultList, sQuerry) => {
                // Results that arrive after the search was closed, or for an older query, are
                // dropped.
                if(_isSearching && sQuerry == SearchField.text) {
                    // Server results whose FriendId is not already present are appended after the
                    // local matches, so a friend found both ways appears once.
                    foreach(Friend friend in resultList) {
                        if (!results.Exists(x => x.FriendId == friend.FriendId)) {
                            results.Add(friend);
                        }
                    }
                    _currentInitiatedList = results;
                    _currentInitiatedList.Add(new Friend(){FriendId = Singleton<UserManager>.Instance.CurrentUser.Id, FirstName = string.Empty, LastName = string.Empty, State = FriendState.STRANGER});
                    friendScroller.Initialize(SetInviteFriendElementContentWithQuerry, _currentInitiatedList, friendPrefab, true, (int)contentSlider.ScrollerEndPoint, false, null);
                }
            });
        } else if(SearchField.text.Length > 0) {
            string q = SearchField.text.ToLower();
            List<Friend> results = new List<Friend>();
            foreach (Friend f in Singleton<FriendManager>.Instance.GetSortedFriends(true)) {
                if (f.FullName.ToLower().Contains(q) || f.TeamName.ToLower().Contains(q)) {
                    results.Add(f);
                }
            }
            _currentInitiatedList = results;
            _currentInitiatedList.Add(new Friend(){FriendId = Singleton<UserManager>.Instance.CurrentUser.Id, FirstName = string.Empty, LastName = string.Empty, State = FriendState.STRANGER});
            friendScroller.Initialize(SetInviteFriendElementContentWithQuerry, _currentInitiatedList, friendPrefab, true, (int)contentSlider.ScrollerEndPoint, false, null);
        } else {
            InitFriendList(false, false);
        }
    }

    public void OnStartEdit() {
        SearchPlaceholderObject.SetActive(false);
        _isEditing = true;
    }

    /// <summary>
    /// Leaving an empty field restores the plain list and the placeholder; otherwise the last
    /// search list is redrawn with query-aware elements.
    /// </summary>
    public void OnEndEdit() {
        _isEditing = false;
        if (SearchField.text.Length == 0) {
            InitFriendList(false, false);
            SearchPlaceholderObject.SetActive(true);
        } else {
            friendScroller.Initialize(SetInviteFriendElementContentWithQuerry, _currentInitiatedList, friendPrefab, true, (int)contentSlider.ScrollerEndPoint, false, null);
        }
    }

    /// <summary>
    /// Clearing leaves _isSearching set; if the field was being edited it is focused again by a
    /// synthetic click, otherwise the placeholder returns.
    /// </summary>
    public void ClearSearch() {
        CloseSearchButton.SetActive(false);
        SearchField.text = string.Empty;
        InitFriendList(false, false);

        if (_isEditing) {
            PointerEventData pointer = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(SearchField.gameObject, pointer, ExecuteEvents.pointerClickHandler);
        } else {
            SearchPlaceholderObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fully closes the search: clears the text, drops both flags, hides the field and rolls the
    /// friend list back to its start.
    /// </summary>
    public void HeaderClick() {
        ClearSearch();
        _isSearching = false;
        _isEditing = false;
        SearchField.gameObject.SetActive(false);
        friendScroller.RollToStartNow();
    }

    public void AuthorLinkClick() {
        // The author profile opens only after the match tutorial, and the profile page is given a
        // Friend carrying only the author Id.
        if (Singleton< TutorialManager >.Instance.HasHadTutorial(TutorialType.match_overall)) {
            Singleton< PageController >.Instance.ShowProfilePage(new Friend() { FriendId = category.AuthorId });
        }
    }
}
