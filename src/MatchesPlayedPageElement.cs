/*
 * A list row that shows either a date heading or one match result, depending on what Show
 * receives, and opens the match review page when a result row is clicked. For a result, it fills
 * in the opponent's name, the score, a background color based on the winner and the opponent's
 * picture, and it fills in the category title once that loads asynchronously.
 */
using UnityEngine;
using System;
using Think.Data.Models;
using Think.Common;
using UnityEngine.UI;

public class MatchesPlayedPageElement : MonoBehaviour {
    MatchResult result;
    Category category;
    DateTime date;

    public GameObject ResultContent;
    public GameObject DateContent;

    [Header("Result content")]
    public UIObjectSettings ResultBackground;
    public Text OpponentName;
    public Text CategoryName;
    public Text Result;
    public RawImage OpponentPicture;

    [Header("Date content")]
    public Text dateText;

    public void Show(MatchResult _result, DateTime _date) {
        result = _result;
        date = _date;
        
        // A default DateTime means no date; any other date shows the date content, even alongside
        // a result.
        DateContent.SetActive(date != new DateTime());
        ResultContent.SetActive(result != null);

        if(result == null) {
            dateText.text = date.Date.ToShortDateString();
        } else if(result != null){
            // Both names blank gives an empty name, one blank gives the other, and both present
            // gives an initial plus the last name, e.g. "Jane" and "Doe" give "J. Doe".
            if(StringExtensions.IsNullOrWhiteSpace(result.OpponentFirstName) && StringExtensions.IsNullOrWhiteSpace(result.OpponentLastName)) {
                OpponentName.text = string.Empty;
            } else if(StringExtensions.IsNullOrWhiteSpace(result.OpponentFirstName)) {
                OpponentName.text = result.OpponentLastName;
            } else if(StringExtensions.IsNullOrWhiteSpace(result.OpponentLastName)) {
                OpponentName.text = result.OpponentFirstName;
            } else if(!StringExtensions.IsNullOrWhiteSpace(result.OpponentFirstName) && !StringExtensions.IsNullOrWhiteSpace(result.OpponentLastName)) {
                try {
                    OpponentName.text = result.OpponentFirstName.Substring(0, 1) + ". " + result.OpponentLastName;
                } catch(Exception) {
                    // A failed substring is reported with both names and the team name, and the
                    // name is left empty.
                    Singleton<ErrorManager>.Instance.SubmitSimpleError("MatchesPlayedPageElement.Show() result.OpponentFirstName substring failed, first" + (result.OpponentFirstName == null ? "null" : result.OpponentFirstName) + ", last " + (result.OpponentLastName == null ? "null" : result.OpponentLastName) + ", team " + (result.OpponentTeamName == null ? "null" : result.OpponentTeamName), false);
                    OpponentName.text = string.Empty;
                }
            } else {
                OpponentName.text = string.Empty;
            }
            
            // Clearing the title first keeps a reused row from showing an old category until the
            // callback arrives.
            CategoryName.text = string.Empty;
            Singleton<CategoryManager>.Instance.GetCategoryNew(result.CategoryId, result.LanguageId, (cat) => {
                // The id check ignores a callback for a different category or a row reused for a date.
                if(cat != null && result != null && cat.Id == result.CategoryId) {
                    string name = cat.Title.ToUpper();
                    CategoryName.text = name;
                }
            });

            Result.text = result.HomeScore + "-" + result.AwayScore;
            
            // An empty winner id gives yellow, the local user's id gives green, and any other id
            // gives red.
            if(result.Winner == Guid.Empty) {
                ResultBackground.SetColor(ThinkColorType.Yellow, 1);
            } else if(result.Winner == UserManager.MyUserId) {
                ResultBackground.SetColor(ThinkColorType.Green, 1);
            } else {
                ResultBackground.SetColor(ThinkColorType.Red, 1);
            }

            // Loads the other side's picture: the away image if the local user is home, otherwise
            // the home image.
            Singleton<ImageManager>.Instance.GetImageStaqndard(result.HomeUserId == UserManager.MyUserId ? result.AwayProfileImageURLFull : result.HomeProfileImageURLFull, ImageSetting.IsProfileImage, OpponentPicture);
        }

    }

    /// <summary>
    /// Date-only rows have no result, so clicking them does nothing.
    /// </summary>
    public void OnClick() {
        if(result != null) {
            Singleton<PageController>.Instance.ShowMatchReviewPage(result);
        }
    }

}
