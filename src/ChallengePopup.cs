/*
 * Shows an incoming challenge with profile image, name and category, then fades in. While shown,
 * it listens on the static MatchManager.ChallengeCancelled event. The response callback is cleared
 * after the first answer or cancellation, so it fires at most once. AnimateOut unsubscribes, fades
 * out, restores the placeholder texture and deactivates the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;

public class ChallengePopup : MonoBehaviour
{
    public RawImage ProfileImage;
    public Text Name;
    public Text CategoryTitle;
    public Image OverlayImage;

    public GameObject AnimateObject;

    private System.Action<bool> _response;

    public CanvasGroup CanvasG;
    private System.Guid challengeID;

    public void SetChallenge(System.Guid _challengeID, string name, string imageUrl, string category, System.Action<bool> response)
    {
        challengeID = _challengeID;
        Singleton<ImageManager>.Instance.GetImageStaqndard(imageUrl, ImageSetting.IsProfileImage, ProfileImage, null);
        Name.text = name;
        CategoryTitle.text = category;
        _response = response;


        // Must be balanced by the unsubscribe in AnimateOut, or the static event keeps a reference
        // to this popup.
        MatchManager.ChallengeCancelled += ChallengeCancelled;

        StartCoroutine(AnimateIn());
    }


    public void ChallengeCancelled(System.Guid challengeId)
    {
        // Only the matching challenge closes the popup. Its callback is dropped without being
        // called, so a later button press does nothing.
        if(challengeId == challengeID)
        {
            _response = null;
            StartCoroutine(AnimateOut());
        }
    }

    public void RespondToChallenge(bool accepted)
    {
        if (_response != null)
        {
            _response(accepted);
        }

        // Cleared so a second press, or a cancellation arriving during the fade, cannot answer
        // again.
        _response = null;
        StartCoroutine(AnimateOut());
    }

    private System.Collections.IEnumerator AnimateIn()
    {

        CanvasG.gameObject.SetActive(true);
        CanvasG.alpha = 0;

        while(CanvasG.alpha < 1)
        {
            // Alpha rises by 4 per second, so the fade-in lasts about a quarter of a second.
            CanvasG.alpha += Time.deltaTime * 4;
            yield return null;
        }
        yield break;
    }

    private System.Collections.IEnumerator AnimateOut()
    {
        // Unsubscribing here covers both exit paths, answering and cancellation.
        MatchManager.ChallengeCancelled -= ChallengeCancelled;

        CanvasG.alpha = 1;



        while (CanvasG.alpha > 0)
        {
            CanvasG.alpha -= Time.deltaTime * 4;
            yield return null;
        }
        ProfileImage.texture = Singleton<ImageManager>.Instance.placeholderTexture;
        CanvasG.gameObject.SetActive(false);
        yield break;
    }





}
