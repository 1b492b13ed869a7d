/*
 * Runs the pre-match preview for MatchManager.CurrentMatch. Init first calls InitializeChildren,
 * which hides this panel's groups and lineup rows, fills names, pictures and up to seven players
 * per side, and subscribes to MatchCanceled. Init then starts the coroutine. The coroutine fades
 * out the caller's groups and flies both profile pictures from caller-given rectangles to their
 * layout spots. It then fades the panel in and reveals the team names and lineup rows one by one.
 * Finally it waits for match images and a minimum time before opening the match view once.
 * OnDisable undoes the subscription and resets the pictures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

public class PreviewPanel : MonoBehaviour
{
    public float Countdown = 10f;
    public RectTransform leftImgChallengeStart;
    public RectTransform rightImgChallengeStart;
    public CanvasGroup[] groupsToVis;
    public CanvasGroup[] imageGroups;

    public RawImage HomeProfilePic;
    public RawImage AwayProfilePic;

    /// <summary>
    /// Layout positions of the two profile pictures, read when the animation starts and used as the
    /// end points of the flight.
    /// </summary>
    private Vector3 imgend_LEFT;
    private Vector3 imgend_RIGHT;

    public Text HomeTeamName;
    public Text HomeManagerName;
    public Text AwayTeamName;
    public Text AwayManagerName;
    public Text[] HomeLineup;
    public Text[] AwayLineup;
    public Text[] HomeNumbers;
    public Text[] AwayNumbers;

    /// <summary>
    /// Set once the match view has been opened, so GoToMatch navigates only once per Init.
    /// InitializeChildren clears it again.
    /// </summary>
    private bool _done;

    void Awake()
    {
    }

    /// <summary>
    /// While the application is quitting nothing is reset. Otherwise both pictures go back to the
    /// placeholder texture and the cancel handler added in InitializeChildren is removed, so a
    /// later Init does not subscribe a second time.
    /// </summary>
    private void OnDisable()
    {
        if (AppStateManager.ApplicationIsQuitting)
        {
            return;
        }

        HomeProfilePic.texture = Singleton<ImageManager>.Instance.placeholderTexture;
        AwayProfilePic.texture = Singleton<ImageManager>.Instance.placeholderTexture;

        MatchManager.MatchCanceled -= new Action(OnMatchCancelled);
    }

    /// <summary>
    /// Uses the inspector's challenge-start rectangles as the place and size the pictures fly from.
    /// </summary>
    public void Init(CanvasGroup[] groupsToInvis)
    {
        InitializeChildren();
        StartCoroutine(DoEverythingCoroutine(leftImgChallengeStart, rightImgChallengeStart, groupsToInvis));
    }

    /// <summary>
    /// The caller supplies the rectangles the pictures start from and the groups of its own screen
    /// to fade out.
    /// </summary>
    public void Init(RectTransform myImage, RectTransform opponentImage, CanvasGroup[] groupsToInvis)
    {
        InitializeChildren();
        StartCoroutine(DoEverythingCoroutine(myImage, opponentImage, groupsToInvis));
    }

    /// <summary>
    /// Builds the hidden starting state that the coroutine later reveals. This panel's groups start
    /// at alpha 0, and lineup rows and team names start inactive.
    /// </summary>
    void InitializeChildren()
    {
        foreach (var group in groupsToVis)
        {
            group.alpha = 0;
        }

        Singleton<GameCourtManager>.Instance.SetCourtActive(true);

        foreach (var text in HomeLineup)
        {
            text.gameObject.SetActive(false);
        }

        foreach (var text in AwayLineup)
        {
            text.gameObject.SetActive(false);
        }

        HomeTeamName.gameObject.SetActive(false);
        AwayTeamName.gameObject.SetActive(false);

        // Paired with the removal in OnDisable, so a cancel while this panel is enabled switches
        // to the home view.
        MatchManager.MatchCanceled += new Action(OnMatchCancelled);
        Countdown = 10f;
        _done = false;


        Singleton<ImageManager>.Instance.GetImageStaqndard(MatchManager.CurrentMatch.HomeProfilePictureUrlFull, ImageSetting.IsProfileImage, HomeProfilePic);
        Singleton<ImageManager>.Instance.GetImageStaqndard(MatchManager.CurrentMatch.AwayProfilePictureUrlFull, ImageSetting.IsProfileImage, AwayProfilePic);

        var homeManagerName = MatchManager.CurrentMatch.HomeFirstName + " " + MatchManager.CurrentMatch.HomeLastName;
        var awayManagerName = MatchManager.CurrentMatch.AwayFirstName + " " + MatchManager.CurrentMatch.AwayLastName;
        HomeManagerName.text = homeManagerName;
        AwayManagerName.text = awayManagerName;

        HomeTeamName.text = MatchManager.CurrentMatch.HomeTeamName;
        AwayTeamName.text = MatchManager.CurrentMatch.AwayTeamName;

        // Players go in ascending Position order, and only the first seven are written (i from 0
        // to 6). HomeNumbers and HomeLineup therefore need seven entries each, matching the seven
        // rows the coroutine reveals.
        int i = 0;
        foreach (var player in MatchManager.CurrentMatch.HomePlayers.OrderBy(x => x.Position))
        {
            if (i > 6)
                break;
            HomeNumbers[i].text = player.Squadnumber.ToString();
            HomeLineup[i].text = player.FullName;
            i++;

        }

        i = 0;
        foreach (var player in MatchManager.CurrentMatch.AwayPlayers.OrderBy(x => x.Position))
        {
            if (i > 6)
                break;
            AwayNumbers[i].text = player.Squadnumber.ToString();
            AwayLineup[i].text = player.FullName;
            i++;
        }
    }

    IEnumerator DoEverythingCoroutine(RectTransform imgInitPos_home, RectTransform imgInitPos_away, CanvasGroup[] groupsToInvis)
    {
        // End positions must be read before the pictures are moved onto the start rectangles
        // below. Otherwise the flight would end where it began.
        imgend_LEFT = HomeProfilePic.GetComponent<RectTransform>().position;
        imgend_RIGHT = AwayProfilePic.GetComponent<RectTransform>().position;

        RectTransform rtHome = HomeProfilePic.GetComponent<RectTransform>();
        RectTransform rtAway = AwayProfilePic.GetComponent<RectTransform>();

        // Only the home picture's size is stored, and both pictures grow back to it.
        float originalWidth = rtHome.rect.width;
        float originalHeight = rtHome.rect.height;
        rtHome.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgInitPos_home.rect.width);
        rtHome.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imgInitPos_home.rect.height);
        rtAway.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgInitPos_away.rect.width);
        rtAway.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imgInitPos_away.rect.height);
        rtHome.position = imgInitPos_home.position;
        rtAway.position = imgInitPos_away.position;

        // Fades the caller's groups from 1 toward 0 over 0.3 seconds as timer counts down by frame
        // time.
        float timer = 0.3f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            foreach (var group in groupsToInvis)
            {
                group.alpha = timer / 0.3f;
            }
            yield return null;
        }


        // Over 0.4 seconds each picture moves from its start rectangle to its layout spot and
        // blends its size. At timer 0.1 the blend is 0.75, so size is a quarter start size plus
        // three quarters original. Vector3.Lerp clamps, so the last frame lands exactly on the end
        // position.
        timer = 0.4f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;

            float interpolated = 1 - (timer / 0.4f);
            float interpolatedInverse = (timer / 0.4f);

            rtHome.position = Vector3.Lerp(imgInitPos_home.position, imgend_LEFT, interpolated);
            rtAway.position = Vector3.Lerp(imgInitPos_away.position, imgend_RIGHT, interpolated);

            rtHome.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgInitPos_home.rect.width * interpolatedInverse + originalWidth * interpolated);
            rtHome.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imgInitPos_home.rect.height * interpolatedInverse + originalHeight * interpolated);
            rtAway.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imgInitPos_away.rect.width * interpolatedInverse + originalWidth * interpolated);
            rtAway.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imgInitPos_away.rect.height * interpolatedInverse + originalHeight * interpolated);
            yield return null;
        }

        // Fades this panel's groups in over 0.25 seconds, mirroring the first fade.
        timer = 0.25f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            foreach (var group in groupsToVis)
            {
                group.alpha = 1 - timer / 0.25f;
            }
            yield return null;
        }

        yield return new WaitForSeconds(0.15f);

        HomeTeamName.gameObject.SetActive(true);
        AwayTeamName.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);

        // Reveals one home row and one away row every 0.1 seconds, seven pairs in all.
        int count = 0;
        while (count < 7)
        {
            HomeLineup[count].gameObject.SetActive(true);
            AwayLineup[count].gameObject.SetActive(true);
            count++;
            yield return new WaitForSeconds(0.1f);
        }

        // Polls MatchManager every 0.5 seconds until images are loaded, then pads so at least 3
        // seconds pass from here. If loading is seen finished at 1.5 seconds, a further 1.5
        // seconds is waited.
        float loadQuestionImagesTimer = Time.time;
        float minWaitTime = 3f; // Minimum time for the battle preview to be shown.
        while (!Singleton<MatchManager>.Instance.IsDoneLoadingMatchImages)
            yield return new WaitForSeconds(0.5f);

        if (Time.time - loadQuestionImagesTimer < minWaitTime)
            yield return new WaitForSeconds(minWaitTime - (Time.time - loadQuestionImagesTimer));

        Singleton<BackgroundController>.Instance.SetHeaderGradient(true);

        // GoToMatch runs only after the current frame finishes, once the header gradient has been
        // switched on.
        yield return new WaitForEndOfFrame();
        GoToMatch();

        yield return null;
    }

    private void GoToMatch()
    {
        if (!_done)
        {
            _done = true;
            // Passes the current match id to the match view.
            Singleton<NavigationManager>.Instance.ShowView(Views.Match, MatchManager.CurrentMatch.Id);
        }
    }

    /// <summary>
    /// Registered in InitializeChildren. It switches to the home view and does not touch _done.
    /// </summary>
    private void OnMatchCancelled()
    {
        Singleton<NavigationManager>.Instance.ShowView(Views.Home);
    }
}
