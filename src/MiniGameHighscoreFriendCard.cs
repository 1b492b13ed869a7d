/*
 * Fills one leaderboard card and sends taps to the matching profile page. The short Init takes a
 * highscore record, builds the rank label and formatted score, and forwards to the long Init with
 * clicks enabled and poking disabled. The long Init stores the ids and flags, starts the profile
 * image load, sets colors and texts, abbreviates long names, and shows either the score or the
 * poke button. OnClick opens the player's own page, a friend's profile, or a stranger profile
 * built from the id alone.
 */
using Think.Analytics;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class MiniGameHighscoreFriendCard : MonoBehaviour
{
    #region Public variables

    public Image Background;

    public RawImage ProfileImage;
    public Image ProfileBackground;

    public Image Verified;

    public Text NameText;

    public Image RankingBackground;
    public Text RankingText;
    public Text HighscoreText;
    public Text HighscoreText2;

    public Image PokeButton;

    public CanvasGroup canvasgroup;
    #endregion

    public System.Guid userId { get; private set; }
    public System.Guid minigameId { get; private set; }
    public int index { get; private set; }

    /// <summary>
    /// Set in Init by comparing the card's user id with the signed-in user's id; OnClick uses it to
    /// pick the own-page branch.
    /// </summary>
    bool isCurrentUser = false;

    bool canClick = false;

	private AnalyticsKeys.LabelExperiment experimentLabel;

    #region CurrentInfo

    MiniGameHighscore _currentScore;
    int _currentIndex;

    Color _currentColor;
    #endregion

    #region API public methods
    public void Init(MiniGameHighscore score, int index, Color _backgroundColor)
    {
        _currentScore = score;
        var name = score.FullName;
        var verified = score.IsVerified;
        var imageUrl = score.ImageUrlFull;
        // The rank label falls back to list position when Rank is not positive: Rank 0 at index 4
        // gives "5.", Rank 12 gives "12.".
        Init(score.UserId, score.MiniGameId, index, name, ((score.Rank > 0 ? score.Rank : (index + 1)).ToString() + "."), verified, imageUrl, _backgroundColor, Singleton<LanguageManager>.Instance.FormatNumberValue(score.Score, 0), true, false);
    }

    public void Init(System.Guid _userId, System.Guid _minigameid, int _index, string _name, string _ranking, bool _isVerified, string _imageUrl, Color _backgroundColor, string _highscore, bool _canClick, bool _canPoke, AnalyticsKeys.LabelExperiment _experiment = AnalyticsKeys.LabelExperiment.Standard)
    {
        canClick = _canClick;

		experimentLabel = _experiment;

        userId = _userId;
        minigameId = _minigameid;
        index = _index;

        isCurrentUser = UserManager.MyUserId == userId;

        Verified.gameObject.SetActive(_isVerified);

        // The image is cleared and made transparent until the load callback turns it white; the
        // callback does so whether or not the load succeeded.
        ProfileImage.texture = null;
        ProfileImage.color = Color.clear;

        Singleton<ImageManager>.Instance.GetImageStaqndard(_imageUrl, ImageSetting.IsProfileImage, ProfileImage, delegate(bool success)
        {
            ProfileImage.color = Color.white;
        });

        ProfileBackground.color = _backgroundColor;

        PokeButton.color  = _backgroundColor;

        SetCroppedNameText(_name.ToUpper());

        RankingText.text = _ranking;

        HighscoreText.text = _highscore;
        HighscoreText2.text = _highscore;

        // Name, rank and both score texts all take the same background-type color.
        Color c = Singleton<ColorManager>.Instance.GetColor(ThinkColorType.Background);

        NameText.color = c;
        HighscoreText.color = c;
        HighscoreText2.color = c;
        RankingText.color = c;

        // Exactly one of the first score text and the poke button is visible; HighscoreText2 is
        // not toggled.
        HighscoreText.gameObject.SetActive(!_canPoke);
        PokeButton.gameObject.SetActive(_canPoke);
    }

    public void OnClick()
    {
        // Cards initialised with clicks disabled ignore taps entirely, including the analytics
        // log.
        if (!canClick) return;

		AnalyticsLogger.LogExperimentButtonTap(AnalyticsKeys.ActionExperimentButton.TapRankingCard, experimentLabel);

        // Own card opens the user page; a known friend opens that friend's profile; any other id
        // opens a profile for a stranger with only the id and state set.
        if (isCurrentUser)
        {
            PageController.Instance.ShowUserPage(UserManager.Instance.CurrentUser, global::UserPage.UserPageEntry.Last);
        }
        else if (FriendManager.Instance.Friendsx.Exists(x => x.FriendId == userId) )
        {            
            PageController.Instance.ShowProfilePage(FriendManager.Instance.Friendsx.FirstOrDefault(x => x.FriendId == userId));
        }
        else
        {
            var friend = new Think.Data.Models.Friend()
            {
                FriendId = userId,
                State = FriendState.STRANGER
            };
            PageController.Instance.ShowProfilePage(friend);
        }
    }
    #endregion

    private void SetCroppedNameText(string input)
    {
        // Width limit compared against the summed glyph advances scaled to the text's font size.
        float maxSize = 245;

        NameText.text = input;

        // Forces a canvas update so the font's character info covers the glyphs of the text just
        // assigned.
        Canvas.ForceUpdateCanvases();
        var charList = new List<CharacterInfo>(NameText.font.characterInfo);

        float totalSum = 0;
        foreach (var c in input.ToCharArray())
        {
            // Glyphs are matched by character code; characters with no entry add nothing to the
            // width.
            var cList = charList.FindAll(x => x.index == c);
            if (cList.Count > 0)
            {
                var charec = cList[0];
                // Advances are scaled by font size over glyph size: font size 30, glyph size 15,
                // advance 10 gives 20.
                float f = (float)NameText.fontSize / (float)charec.size;
                float ajustedWidth = f * charec.advance;
                totalSum += ajustedWidth;
            }
        }

        // Only one name part is abbreviated and the result is not measured again: "ANNA MARIA LEE"
        // becomes "ANNA M. LEE", "ANNA LEE" becomes "A. LEE".
        if(totalSum > maxSize)
        {
            var nameSplit = input.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (nameSplit.Length >= 3)
            {
                nameSplit[1] = nameSplit[1].Substring(0, 1).ToUpper() + ".";
            }
            else
                nameSplit[0] = nameSplit[0].Substring(0, 1).ToUpper() + ".";

            string s = string.Join(" ", nameSplit);
            NameText.text = s;
        }
    }
    public void OnClickPoke()
    {
        
    }
}
