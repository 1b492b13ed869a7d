/*
 * Drives the pre-match preview screen. When UpdateView receives a match id different from the
 * stored one, Init fills pictures, flags, names, stadium, side colours and up to seven lineup rows
 * from MatchManager.CurrentMatch, and subscribes to MatchManager.MatchCanceled. EnableView starts
 * a coroutine that moves on to the match view after a delay. A cancellation sends the user home
 * instead. DisableView restores placeholder pictures and removes the cancellation handler that
 * Init added.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

public class PreviewView : BaseView
{
    public RawImage HomeProfilePic;
    public RawImage AwayProfilePic;
    public Image HomeFlag;
    public Image AwayFlag;
    public Text HomeTeamName;
    public Text HomeManagerName;
    public Text AwayTeamName;
    public Text AwayManagerName;
    public Text StadiumText;
    public Text[] HomeLineup;
    public Text[] AwayLineup;
    public Text[] HomeNumbers;
    public Text[] AwayNumbers;
    public float Countdown = 10;
    public Image[] HomeElements;
    public Image[] AwayElements;
    private bool _done;
    public CoinFlipUI coinFlip;
    public GameObject PreviewPanel;
    private System.Guid _matchId = System.Guid.Empty;

    /// <summary>
    /// Calling again with the same id does nothing, so Init and its event subscription run only
    /// when the id changes.
    /// </summary>
    public override void UpdateView(System.Guid? id = null)
    {
        if (id != null && _matchId != id.Value)
        {
            Init();
            
            if (id != null)
            {
                _matchId = id.Value;
            }
            else
            {
                DebugManager.Log("Initializing PreviewView with id == null");
            }
        }
    }

    public override void EnableView()
    {
        StartCoroutine(DoCountDown());
        base.EnableView();
    }

    public override void DisableView()
    {
        // Puts the placeholder textures back on both profile images when the view is disabled.
        HomeProfilePic.texture = Singleton<ImageManager>.Instance.placeholderTexture;
        AwayProfilePic.texture = Singleton<ImageManager>.Instance.placeholderTexture;
        // Removes the handler added in Init.
        MatchManager.MatchCanceled -= OnMatchCancelled;
        base.DisableView();
    }

    public void Init()
    {
        Singleton<GameCourtManager>.Instance.SetCourtActive(true);
        MatchManager.MatchCanceled += OnMatchCancelled;
        Countdown = 10;
        // Clearing the flag lets GoToMatch navigate once more for this match.
        _done = false;
        Singleton<ImageManager>.Instance.GetImageStaqndard(MatchManager.CurrentMatch.HomeProfilePictureUrlFull,
          ImageSetting.IsProfileImage, HomeProfilePic);
        Singleton<ImageManager>.Instance.GetImageStaqndard(MatchManager.CurrentMatch.AwayProfilePictureUrlFull,
          ImageSetting.IsProfileImage, AwayProfilePic);
        // If no country has a matching Id, SingleOrDefault gives null and GetFlag receives a null
        // code. If more than one country matches, SingleOrDefault throws.
        HomeFlag.sprite =
          Singleton<SpriteManager>.Instance.GetFlag(Singleton<CountryManager>.Instance.Countries.SingleOrDefault(
            x => x.Id == MatchManager.CurrentMatch.HomeCountryId)?.FlagCode);
        AwayFlag.sprite =
          Singleton<SpriteManager>.Instance.GetFlag(Singleton<CountryManager>.Instance.Countries.SingleOrDefault(
            x => x.Id == MatchManager.CurrentMatch.AwayCountryId)?.FlagCode);
        string homeManagerName = MatchManager.CurrentMatch.HomeFirstName + " " + MatchManager.CurrentMatch.HomeLastName;
        string awayManagerName = MatchManager.CurrentMatch.AwayFirstName + " " + MatchManager.CurrentMatch.AwayLastName;
        HomeManagerName.text = homeManagerName;
        AwayManagerName.text = awayManagerName;
        HomeTeamName.text = MatchManager.CurrentMatch.HomeTeamName;
        AwayTeamName.text = MatchManager.CurrentMatch.AwayTeamName;
        if (MatchManager.CurrentMatch.StadiumName != null)
        {
            StadiumText.text = MatchManager.CurrentMatch.StadiumName.ToString();
        }
        else
        {
            StadiumText.text = string.Empty;
        }
        // The local user's side always gets HomeTeamColor. For example, if the user is the away
        // manager, the away elements get HomeTeamColor and the home elements get AwayTeamColor.
        bool isHomeLocal = UserManager.MyUserId == MatchManager.CurrentMatch.HomeId;
        foreach (var homeElement in HomeElements)
        {
            homeElement.GetComponent<UIObjectSettings>().SetColor(isHomeLocal ? ThinkColorType.HomeTeamColor : ThinkColorType.AwayTeamColor);;
        }
        foreach (var awayElement in AwayElements)
        {
            awayElement.GetComponent<UIObjectSettings>().SetColor(isHomeLocal ? ThinkColorType.AwayTeamColor : ThinkColorType.HomeTeamColor);;
        }
        int index = 0;
        // Players are sorted by ascending Position, and the break stops after indexes 0 to 6. A
        // nine-player squad therefore shows its first seven players. HomeNumbers and HomeLineup
        // need at least as many slots as the rows filled.
        foreach (var hplayer in MatchManager.CurrentMatch.HomePlayers.OrderBy(x => x.Position))
        {
            if (index > 6) break;
            HomeNumbers[index].text = hplayer.Squadnumber.ToString();
            HomeLineup[index].text = hplayer.DisplayName;
            index++;
        }
        index = 0;
        foreach (var aplayer in MatchManager.CurrentMatch.AwayPlayers.OrderBy(x => x.Position))
        {
            if (index > 6) break;
            AwayNumbers[index].text = aplayer.Squadnumber.ToString();
            AwayLineup[index].text = aplayer.DisplayName;
            index++;
        }
        ContentLoaded();
    }

    /// <summary>
    /// Waits five seconds, then turns on the header gradient. It waits for the end of that frame
    /// before navigating.
    /// </summary>
    private IEnumerator DoCountDown()
    {
        yield return new WaitForSeconds(5);
        Singleton<BackgroundController>.Instance.SetHeaderGradient(true);
        yield return new WaitForEndOfFrame();
        GoToMatch();
        yield return null;
    }

    private void CoinFlip()
    {
        coinFlip.Init(MatchManager.IsMyTurn);
    }

    private void GoToMatch()
    {
        // The _done guard makes navigation happen at most once until Init resets it.
        if (!_done)
        {
            _done = true;
            // Passes the current match id so the match view opens on the same match.
            Singleton<NavigationManager>.Instance.ShowView(Views.Match, MatchManager.CurrentMatch.Id); //send matchId
        }
    }

    private void OnMatchCancelled()
    {
        Singleton<NavigationManager>.Instance.ShowView(Views.Home);
    }
}
