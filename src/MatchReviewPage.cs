/*
 * Shows one match result as a page header: both players' display names around the score. The
 * header and the back button background take a colour set by the outcome for the local user. Show
 * returns early for a null result, so the header is left untouched and the page does not fade in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;

public class MatchReviewPage : Page
{
    private MatchResult _matchresult;

    public void Show(MatchResult matchresult) 
    {
        _matchresult = matchresult;
        if (_matchresult == null)
        {
            return;
        }

        SetHeaderContent();

        ContentLoaded();
    }

    public override void HidePage()
    {
        base.HidePage();
    }

    void ResetContent()
    {
        Header.text = string.Empty;
        HeaderBackground.color = Color.white;
        Singleton<BackButton>.Instance.ShowBackButtonBackground(Color.white);
    }

    void SetHeaderContent()
    {
        Color headerBgColor = Color.white;
        bool iswin = _matchresult.HomeUserId == UserManager.MyUserId;

        // A forfeit decides the colour before draw or winner are checked. If the local user
        // forfeited, the loss colour is used; if the opponent forfeited, the win colour is used.
        if (_matchresult.ForfeitedBy != null && _matchresult.ForfeitedBy != System.Guid.Empty)
        {
            if(_matchresult.ForfeitedBy == UserManager.MyUserId)
            {
                headerBgColor = ColorManager.ParseHex("#ad5151");
            }
            else
            {
                headerBgColor = ColorManager.ParseHex("#1d7861");
            }
        }
        else if(_matchresult.IsDraw)
        {
            headerBgColor = ColorManager.ParseHex("#b5b5b5");
        }
        else if (_matchresult.Winner == UserManager.MyUserId)
        {
            headerBgColor = ColorManager.ParseHex("#1d7861");
        }
        else
        {
            headerBgColor = ColorManager.ParseHex("#ad5151");
        }

        // Format puts the scores between the names: home name, home score, dash, away score, away
        // name.
        Header.text = string.Format("{0} {2} - {3} {1}", UserHelper.GetDisplayName(_matchresult.HomeFirstName, _matchresult.HomeLastName), UserHelper.GetDisplayName(_matchresult.AwayFirstName, _matchresult.AwayLastName), _matchresult.HomeScore, _matchresult.AwayScore);
        HeaderBackground.color = headerBgColor;
        Singleton<BackButton>.Instance.ShowBackButtonBackground(headerBgColor);
    }

}
