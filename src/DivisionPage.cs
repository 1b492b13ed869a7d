/*
 * Fills the division screen for the current user's season. It shows the division name and points,
 * a line about the distance to the title, promotion or relegation, the season numbers, and recent
 * ranked results in fixed slots. Show stores the season in a field that the helpers read.
 * SetSeasonInfoContent must run before SetMatchesContent, because the first fills the result list
 * that the second lays out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Think.Data.Models;
using Think.Analytics;

public class DivisionPage : Page
{
    public UnityEngine.UI.Text SubHeader;
    public UnityEngine.UI.Text DivSubHeader;
    public DivisionDisplay DivDisplay;
    public SimpleScrollingOnly scroller;

    /// <summary>
    /// Set by Show and read by the helpers. If it is null, SetDivisionSubHeader reports an error
    /// and leaves its text unchanged.
    /// </summary>
    Season season;

    [UnityEngine.Header("Content")]
    public UnityEngine.UI.Text SeasonNumberText;
    public UnityEngine.UI.Text MatchesPlayedText;
    public UnityEngine.UI.Text MatchesWonText;

    [UnityEngine.Header("Match results")]
    public List<DivisionPageMatchPlayed> matchesPlayedObjs;
    private List<MatchResult> currentSeasonMatchresults;

    public UnityEngine.UI.HorizontalLayoutGroup row1group;
    public UnityEngine.UI.HorizontalLayoutGroup row2group;
    public PageContentSlider contentslider;

    public void Show()
	{
		season = Singleton<UserManager>.Instance.CurrentUser.CurrentSeason;
		Division currentDivisionObj = DivisionManager.Divisions.FirstOrDefault(x => x.Index == season.Division);

		Header.text = Singleton<LanguageManager>.Instance.GetString(currentDivisionObj.NameString).ToUpper();
		SubHeader.text = Singleton<LanguageManager>.Instance.GetString("DIVISIONDISPLAY_CURRENT_POINTS").Replace("{points}", season.Points.ToString()).ToUpper();
		DivDisplay.SetSeasonData(season);

		SetDivisionSubHeader();
		SetSeasonInfoContent();
		SetMatchesContent();

        // The slider is initialised first because the scroller is given the slider's
        // ScrollerEndPoint.
        contentslider.Init();
		scroller.Init(false, (int)contentslider.ScrollerEndPoint);
		ContentLoaded();
	}

	void SetDivisionSubHeader()
	{
        if(season == null)
        {
            Singleton<ErrorManager>.Instance.SubmitSimpleError("DivisionPage, SetDivisionSubHeader(): season == null", false);
            return;
        }

        // The division's own limits decide whether promotion and relegation exist: relegation
        // needs a RelegationLimit above zero, and promotion needs a PromotionLimit below 1000. The
        // season's limits are what the points are compared with below.
        bool hasRelegation = DivisionManager.Divisions.FirstOrDefault(x => x.Index == season.Division).RelegationLimit > 0;
        bool hasPromotion = DivisionManager.Divisions.FirstOrDefault(x => x.Index == season.Division).PromotionLimit < 1000;

		// The title line shows when points are below WinLimit and either reach the promotion
		// limit, or the division has no promotion and points reach the relegation limit. Example:
		// WinLimit 30 with 28 points gives 2 points from the title. When no branch matches, such
		// as points at or above WinLimit, the text keeps its previous value.
		if (season.Points < season.WinLimit && (season.Points >= season.PromotionLimit || hasPromotion == false && season.Points >= season.RelegationLimit))
        {
            int pointsFromTitle = season.WinLimit - season.Points;
            // The singular key takes no {points} value, so exactly one point uses a separate
            // string.
            if(pointsFromTitle == 1)
            {
				DivSubHeader.text = Singleton<LanguageManager>.Instance.GetString("PAGE_DIVISION_POINT_FROM_TITLE").ToUpper();
            } else
            {
				DivSubHeader.text = Singleton<LanguageManager>.Instance.GetString("PAGE_DIVISION_POINTS_FROM_TITLE").Replace("{points}", pointsFromTitle.ToString()).ToUpper();
            }
        }
        else if (hasPromotion == true && season.Points < season.PromotionLimit && season.Points >= season.RelegationLimit )
		{
			int pointsFromPromotion = season.PromotionLimit - season.Points;
			if (pointsFromPromotion == 1)
			{
                DivSubHeader.text = Singleton<LanguageManager>.Instance.GetString("PAGE_DIVISION_POINT_FROM_PROMOTION").Replace("{division}",Singleton<LanguageManager>.Instance.GetString(DivisionManager.Divisions.First(x => x.Index == (season.Division-1)).NameString)).ToUpper();
			}
			else
			{
                DivSubHeader.text = Singleton<LanguageManager>.Instance.GetString("PAGE_DIVISION_POINTS_FROM_PROMOTION").Replace("{points}", pointsFromPromotion.ToString()).Replace("{division}", Singleton<LanguageManager>.Instance.GetString(DivisionManager.Divisions.First(x => x.Index == (season.Division - 1)).NameString)).ToUpper();
			}
		}
		else if (hasRelegation == true && season.Points < season.RelegationLimit)
		{
			int pointsFromDemotion= season.RelegationLimit - season.Points;
			if (pointsFromDemotion == 1)
			{
				DivSubHeader.text = Singleton<LanguageManager>.Instance.GetString("PAGE_DIVISION_POINT_FROM_AVOID_RELEGATION").Replace("{division}",Singleton<LanguageManager>.Instance.GetString(DivisionManager.Divisions.First(x => x.Index == (season.Division + 1)).NameString)).ToUpper();
			}
			else
			{
				DivSubHeader.text = Singleton<LanguageManager>.Instance.GetString("PAGE_DIVISION_POINTS_FROM_AVOID_RELEGATION").Replace("{points}", pointsFromDemotion.ToString()).Replace("{division}", Singleton<LanguageManager>.Instance.GetString(DivisionManager.Divisions.First(x => x.Index == (season.Division + 1)).NameString)).ToUpper();
			}
		}
    }

    void SetSeasonInfoContent()
    {
        // Takes the newest ranked results, as many as the season's MatchesPlayed, as this season's
        // matches. If fewer ranked results are saved, the list is shorter.
        currentSeasonMatchresults = Singleton<MatchManager>.Instance.SavedMatchResults.Where(m => m.IsRanked).OrderByDescending(x => x.FinishedOn).Take(season.MatchesPlayed).ToList();
        
        SeasonNumberText.text = season.SeasonNumber.ToString();
        MatchesPlayedText.text = season.MatchesPlayed + "/" + season.MatchesMax;
        // Wins are the results in that list whose Winner equals the current user's Id.
        MatchesWonText.text = currentSeasonMatchresults.Count(y => y.Winner == Singleton<UserManager>.Instance.CurrentUser.Id).ToString();
    }

    void SetMatchesContent()
    {
        if(matchesPlayedObjs != null && matchesPlayedObjs.Count > 0 )
        {
            // Slots beyond the result count are hidden and given null. Example: with 2 results and
            // 6 slots, slots 0 and 1 show matches and slots 2 to 5 are hidden.
            for(var i = 0; i < matchesPlayedObjs.Count; i++)
            {
                if(i < currentSeasonMatchresults.Count)
                {
                    matchesPlayedObjs[i].gameObject.SetActive(true);
                    matchesPlayedObjs[i].Show(currentSeasonMatchresults[i]);
                }
                else
                {
                    matchesPlayedObjs[i].gameObject.SetActive(false);
                    matchesPlayedObjs[i].Show(null);
                }
            }
            // The first row shows once there is any result, and the second row only from the
            // fourth result on.
            row1group.gameObject.SetActive(currentSeasonMatchresults.Count > 0);
            row2group.gameObject.SetActive(currentSeasonMatchresults.Count > 3);
        }
    }

    public void SeeAllMatches()
    {
        Singleton<PageController>.Instance.ShowMatchesPlayedPage(false);
    }

    public override void HidePage()
    {
        HideMatchesPlayed();
        base.HidePage();
    }

    private void HideMatchesPlayed()
    {
        for(var i = 0; i < matchesPlayedObjs.Count; i++)
        {
            matchesPlayedObjs[i].Hide();
        }
    }
}
