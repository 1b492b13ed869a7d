/*
 * Shows one topic. Each Show call logs a view, sets the follow buttons, clears the title and the
 * tile list, and shows a load overlay. It then asks TopicManager for the topic and, when the reply
 * comes, fills the title, colours, header image and quiz tiles. The scroller builds its tiles from
 * QuizTilePrefab and hands each item to SetElementContentAction. Follow and unfollow work on
 * _topic, so they need a topic to have loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopicPage : Page
{
    private Think.Data.Models.Topic _topic;
    private System.Guid _topicId;
    
    public Text TopicTitleHeader;
    public SimpleScroller QuizScroller;
    public PageContentSlider contentslider;

    public GameObject QuizTilePrefab;
    public RawImage HeaderBackgroundImage;
    public GameObject FollowObject;
    public GameObject UnFollowObject;
    
    public PageLoadOverlay LoadOverlay;
    
    void OnEnable()
    {
        base.OnEnable();
    }

    void OnDisable()
    {
    }
    
    public void Show(System.Guid topicId, bool wasBack)
    {
        Think.Analytics.AnalyticsLogger.TopicView(topicId);

        SetFollowStatus(Singleton<TopicManager>.Instance.FollowedTopics.Exists(x => x.Id == topicId));

        TopicTitleHeader.text = string.Empty;

        // An empty list clears tiles left from the previous topic while the request is pending.
        QuizScroller.Initialize(SetElementContentAction, new List<Think.Data.Models.TopicContent>(), QuizTilePrefab, false, (int)contentslider.ScrollerEndPoint, true, null);

        LoadOverlay.Show(false);

        // The frame number is kept so that Hide gets false when the reply arrives in this same
        // frame (for example from a cache), and true when it arrives later.
        var currentFrame = Time.frameCount;
        // This is set before GetTopic so the reply check sees the new id, even if the callback
        // runs inside the call.
        _topicId = topicId;

        Singleton<TopicManager>.Instance.GetTopic(topicId,
            topic =>
            {
                // A reply to a call other than the page's latest leaves the page untouched, so only
                // the topic last asked for fills it.
                if (topicId == _topicId)
                {
                    LoadOverlay.Hide(currentFrame != Time.frameCount);

                    _topic = topic;

                    // With a null topic the overlay still hides, and the title and list stay
                    // empty.
                    if (_topic != null)
                    {
                        this.TopicTitleHeader.text = _topic.Title.ToUpper();
                        this.TopicTitleHeader.color = ColorManager.ParseHex(_topic.ForgroundColor);
                        QuizScroller.Initialize(SetElementContentAction, _topic.Content, QuizTilePrefab, false, (int)contentslider.ScrollerEndPoint, true, null);

                        if (!string.IsNullOrEmpty(_topic.ImageURLFull))
                        {
                            Singleton<ImageManager>.Instance.GetImageStaqndard(_topic.ImageURLFull, this.HeaderBackgroundImage, null);
                        }

                        // The background colour is applied whether or not an image URL was given.
                        this.HeaderBackgroundImage.color = ColorManager.ParseHex(_topic.BackgroundColor);
                        Singleton<BackButton>.Instance.OverrideBackButtonColor(ColorManager.ParseHex(_topic.ForgroundColor));
                    }
                }
            });

        contentslider.Init(null);

        ContentLoaded();
    }

    public void SetElementContentAction(RectTransform rectTransform, object obj, int index)
    {
        // An item that is not a TopicContent, null included, leaves the tile untouched.
        if (obj is Think.Data.Models.TopicContent)
        {
            rectTransform.GetComponent<TopicQuizListObject>().Init(obj as Think.Data.Models.TopicContent);
        }
    }
    
    public override void HidePage()
    {
        // The base hide is skipped while the app is quitting.
        if (!AppStateManager.ApplicationIsQuitting)
        {
            base.HidePage();
        }
    }

    private void SetFollowStatus(bool followed)
    {
        FollowObject.SetActive(!followed);
        UnFollowObject.SetActive(followed);
    }

    public void FollowClick()
    {
        // Membership in FollowedTopics, matched by Id, decides the action, not which button is
        // shown.
        if (Singleton<TopicManager>.Instance.FollowedTopics.Exists(x => x.Id == _topic.Id))
            UnFollowTopic();
        else
            FollowTopic();
    }

    public void FollowTopic()
    {
        Singleton<TopicManager>.Instance.FollowTopic(_topic);
        // The buttons switch at once, without waiting on the manager.
        SetFollowStatus(true);
        Think.Analytics.AnalyticsLogger.TopicFollow(_topic.Id, "TopicPage");
    }

    public void UnFollowTopic()
    {
        Singleton<TopicManager>.Instance.UnFolowTopic(_topic);
        SetFollowStatus(false);
        Think.Analytics.AnalyticsLogger.TopicUnfollow(_topic.Id, "TopicPage");
    }
}
