/*
 * Shows incoming friend requests one at a time as a fading popup with the sender's picture and
 * name, and sends the player's accept or reject answer. Requests arrive through FriendManager's
 * static event while the component is enabled. A request that comes while another is on screen
 * waits in a list, and the fade-out of the current popup hands the oldest waiting request back to
 * the same handler.
 */
using UnityEngine;
using System.Collections;
using Think;
using System;
using Think.Data.Models;
using System.Collections.Generic;
using Assets.Scripts.NEW_GUI;
using UnityEngine.UI;
using Think.Data;

namespace Assets.Scripts.NEW_GUI
{
    class FriendInvitePopup : MonoBehaviour
    {
        public RawImage ProfileImage;
        public Text Name;
        public Image OverlayImage;
        Guid _friendId;
        public GameObject AnimateObject;
        public CanvasGroup CanvasG;

        bool _showingInvite = false;
        List<Think.Data.Models.Friend> _queue = new List<Think.Data.Models.Friend>(); //Queue of friend challenges.
        Think.Data.Models.Friend _friend;

        void FriendRequestRecieved(Think.Data.Models.Friend friend)
        {
            // Requests that arrive while any other view is current are neither shown nor queued.
            // The same check applies again when a queued request is handed back after a fade-out.
            if (Singleton<NavigationManager>.Instance.CurrentView.ViewType == Views.ScrollerProfile ||
                Singleton<NavigationManager>.Instance.CurrentView.ViewType == Views.ScrollerQuiz ||
                Singleton<NavigationManager>.Instance.CurrentView.ViewType == Views.ScrollerSearch)
            {
                // _showingInvite stays true from here until AnimateOut finishes, so only one
                // request is on screen and _friend is the one that RespondToChallenge answers.
                if (!_showingInvite)
                {
                    _showingInvite = true;
                    _friend = friend;

                    //Sets texture.
                    Singleton<ImageManager>.Instance.GetImageStaqndard(friend.ImageUrlFull, ImageSetting.IsProfileImage, ProfileImage, null);
                    Name.text = friend.FullName;

                    StartCoroutine(AnimateIn());
                }
                else
                {
                    _queue.Add(friend);
                }
            }
        }

        void OnEnable()
        {
            FriendManager.FriendRequestRecieved += FriendRequestRecieved;
        }
        void OnDisable()
        {
            FriendManager.FriendRequestRecieved -= FriendRequestRecieved;
        }

        /// <summary>
        /// Both answers go out with empty callbacks, so the popup fades out whether or not the call
        /// succeeds.
        /// </summary>
        public void RespondToChallenge(bool accepted)
        {

            if (accepted)
            {
                Singleton<FriendManager>.Instance.AcceptFriendRequest(_friend.FriendId, (bool succeded) => { });

            }
            else
            {
                Singleton<FriendManager>.Instance.RejectFriendRequest(_friend.FriendId, (bool succeded) => { });
            }

            StartCoroutine(AnimateOut());
        }

        private IEnumerator AnimateIn()
        {
            CanvasG.gameObject.SetActive(true);
            CanvasG.alpha = 0;

            while (CanvasG.alpha < 1)
            {
                // Alpha rises by four times the frame time, so the fade takes about a quarter of a
                // second, roughly 15 frames at 60 fps.
                CanvasG.alpha += Time.deltaTime * 4;

                yield return null;
            }
        }

        private IEnumerator AnimateOut()
        {
            CanvasG.alpha = 1;
            while (CanvasG.alpha > 0)
            {
                CanvasG.alpha -= Time.deltaTime * 4;

                yield return null;
            }

            // Puts the placeholder back so the next invite starts from it rather than from the
            // previous friend's picture.
            ProfileImage.texture = Singleton<ImageManager>.Instance.placeholderTexture;
            CanvasG.gameObject.SetActive(false);

            // The next queued request is shown once this one is gone.
            _showingInvite = false;
            if (_queue.Count > 0)
            {
                var next = _queue[0];
                _queue.RemoveAt(0);
                FriendRequestRecieved(next);
            }
        }
    }
}
