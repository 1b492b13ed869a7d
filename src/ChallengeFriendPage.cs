/*
 * Shows a friend's profile header and a scrollable list of suggested categories, and starts a
 * challenge against that friend when a category is tapped. Show must run first, since it stores
 * the friend that ChallengeFriend reads. The list starts with a null entry that
 * SetCategoryElementContent draws as a suggestions header. Typing in the search field replaces the
 * list with category search results, which are applied only if their query still matches the
 * field.
 */
using UnityEngine;
using SVGImporter;
using UnityEngine.UI;
using System.Collections.Generic;
using Think.Analytics;
using Think.Data.Models;

public class ChallengeFriendPage : Page {
    private Friend friend;
    public RawImage FriendProfileImage;
    public Text FriendTeamName;
    public SimpleScroller categoryScroller;
    public GameObject categoryPrefab;
    public InputField SearchInput;
    public PageContentSlider contentslider;
    public float Offset = 400;

    public void StartSearch() {
        SearchClick();
    }

    public void EndSearch() {
    }

    public void SearchClick() {
        DebugManager.Log("SEARCH CLICK !");
        categoryScroller.RollToZeroNow();
    }

    public void Show(Friend _friend) {
        SearchInput.text = string.Empty;
		friend = _friend;
		
		Singleton< ImageManager >.Instance.GetImageStaqndard( friend.ImageUrlFull, ImageSetting.IsProfileImage, FriendProfileImage );
        Header.text = friend.FullName;
        FriendTeamName.text = friend.TeamName;
     
        contentslider.Init();

		List < Category > cats = new List < Category > ();
		cats.Add (null); // This empty element is the button at the top
		cats.AddRange( Singleton< CategoryManager >.Instance.UserSuggestionsList);
		categoryScroller.Initialize(SetCategoryElementContent, cats, categoryPrefab, true, (int)contentslider.ScrollerEndPoint);
      
        ContentLoaded();
    }

    public override void HidePage() {
        // The profile image is reset on hide so the next friend's page does not start with the
        // previous picture.
        FriendProfileImage.texture =  Singleton< ImageManager >.Instance.placeholderTexture;
        base.HidePage();
    }

    void SetCategoryElementContent(RectTransform trans, object data, int list_index) {
		// The first element is empty, dat is newly added to the top of the list.
		// We do this, since it allows us to use the scroller with a top button.
		if(data == null) {
			// Set the top button - but hide it now by setting it to be transparent
            trans.Find("Header").GetComponent<Text>().text = Singleton< LanguageManager >.Instance.GetString("__SUGGESTIONS");
			trans.Find("TitleText").GetComponent <Text>().text= string.Empty;
			// The header entry's icon is made fully transparent, and its listeners are removed so
			// it carries no challenge handler from an earlier category.
			Color c = Color.white;
			c.a = 0;
			trans.Find("CategoryIcon").GetComponent <SVGImage>().color = c;
			trans.GetComponent<Button>().onClick.RemoveAllListeners();
		}else{
 			trans.Find("Header").GetComponent<Text>().text = string.Empty;
            Category cat = (Category)data;

			trans.Find("TitleText").GetComponent <Text>().text= cat.Title;

            string cat_id = cat.Id.ToString();
			
			
			// Without a colour, the title and icon keep whatever colour the element already had.
			if(cat.Color != null){
	            Color c = ColorManager.ParseHex(cat.Color ) ;
				// Alpha is forced to 1 so an icon made transparent for the header becomes visible
				// again.
				c.a = 1;
            	trans.Find("TitleText").GetComponent<Text>().color = c;
				trans.Find("CategoryIcon").GetComponent<SVGImage>().color = c;
			}else
				DebugManager.LogWarning("Category Color for " + cat.Title + " is null");

		    trans.Find("CategoryIcon").GetComponent<SVGImage>().vectorGraphics = Singleton< GraphicsResourceManager >.Instance.GetIcon(cat.IsAuthorPelbenix ? "pelbenix-logo" : "ball");
            
			trans.GetComponent<Button>().onClick.RemoveAllListeners();
			trans.GetComponent<Button>().onClick.AddListener( () => {
					ChallengeFriend(cat);

			
			});
		}


    }


    void ChallengeFriend(Category c) {
        DebugManager.Log("Challenging friend in category: " + c.Title);
        AnalyticsLogger.MatchRequest(AnalyticsKeys.MatchActionTypes.ChallengeFriendPage, c.Id);
        AnalyticsLogger.QuizStart(c.Id, "Online", string.Empty);
        AnalyticsLogger.QuizOnlineStart("Challenge");
        AnalyticsLogger.QuizOnlineChallenge("ChallengeFriendPage");
        Singleton<MatchManager>.Instance.ChallengeFriend(c, friend.FriendId, AnalyticsKeys.MatchActionTypes.ChallengeFriendPage);
    }

 

    public void OnSearchInputChanged() {
        DebugManager.Log("INPUT CHANGED !");
        // Results come back with the query they were made for; stale ones or a null list leave the
        // current list. Search results carry no leading null entry, so the suggestions header is
        // gone until Show runs again. Queries of two or more characters are logged each time
        // results arrive.
        Singleton< CategoryManager >.Instance.SearchCategories(SearchInput.text, ( cats, q ) => {
            if (SearchInput.text.Length >= 2) {
                AnalyticsLogger.Search("Challenge: Quiz", SearchInput.text);
            }
            if (cats != null && q == SearchInput.text) {
                DebugManager.Log("UPDATING CATS !");
                categoryScroller.Initialize(SetCategoryElementContent, cats, categoryPrefab, true, (int)contentslider.ScrollerEndPoint);
                categoryScroller.RollToZeroNow();
            }
        });
    }
}
