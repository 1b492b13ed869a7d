/*
 * Presents a two-level topic picker in one scroller. The top level lists topics whose ParentId is
 * empty; tapping one replaces the list with that topic and its children, and InnerBackClick
 * restores the top level and the saved scroll offset. Show resets the header, buttons and
 * scroller, then loads the browsable topics asynchronously and refills the list sorted by name.
 * OnFollowedTopicsUpdated is bound to TopicManager's event; it recolours and relabels the continue
 * button and recounts followed topics under each top-level topic. Which level is showing is held
 * in _currentTopTopic, which is null at the top level.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using Think.Analytics;
using Think.Utilities;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PickTopicsPage : Page {

    public Text TitleHeader;
    public SimpleScroller PlayerScroller;
    public PageContentSlider contentslider;
    public GameObject PlayerTilePrefab;
    public PageLoadOverlay LoadOverlay;

    private Dictionary<Topic, List<Topic>> _data = new Dictionary<Topic, List<Topic>>();
    private BrowsableTopic _currentTopTopic = null;
    private List<BrowsableTopic> _topics = new List<BrowsableTopic>();



    public GameObject InternalBackButton;
    public GameObject InternalCloseButton;
    public Text HeaderText;

    public Color BlueButtonColor;
    public Color GreyButtonColor;
    public Image ContinueImage;
    public SVGImporter.SVGImage ContinueImageSVG;
    public Text ContinueText;

    public RectTransform ScrollerTransform;

    public int ScrollerTopDistance = 10;

    public Text DescriptionText;

    private bool _isOnboarding = false;

    public int HeaderPosWithButton = 118;
    public int HeaderPosWithoutButton = 43;

    private float _savedPos;

    private void SetScrollerTop(int top) {
        // offsetMax.y is the negative gap below the parent's top edge, with an extra 90 added, so
        // SetScrollerTop(150) gives -240 and SetScrollerTop(0) gives -90.
        ScrollerTransform.offsetMax = new Vector2(ScrollerTransform.offsetMax.x, -(top + 90));
    }

    private void PopulateData() {
    }

    private void OnEnable() {
        base.OnEnable();
    }

    private void OnDisable() {
    }

    public void Show(bool isOnboarding, bool wasBack) {
        _isOnboarding = isOnboarding;
        DescriptionText.gameObject.SetActive(true);
        SetScrollerTop(150);
        InternalBackButton.SetActive(false);
        InternalCloseButton.SetActive(!_isOnboarding);
        HeaderText.text = LanguageManager.Instance.GetString("PICK_TOPIC_PAGE_HEADER").ToUpper();          
        HeaderText.rectTransform.anchoredPosition = new Vector2(!_isOnboarding ? HeaderPosWithButton : HeaderPosWithoutButton, HeaderText.rectTransform.anchoredPosition.y);

        _currentTopTopic = null;
        LoadOverlay.Show(false);
        // The frame number is recorded so that Hide receives true only when the topics arrive on a
        // later frame than Show.
        var currentFrame = Time.frameCount;
        _topics = new List<BrowsableTopic>();
        // Initializing with the new empty list leaves the scroller blank until the load completes.
        PlayerScroller.Initialize(SetElementContentAction, _topics, PlayerTilePrefab, false, ScrollerTopDistance, true);
        BrowsableTopicsProxy.GetBrowsableTopics().ContinueWith(t => {
            LoadOverlay.Hide(Time.frameCount != currentFrame);
            // On a null or empty result, _topics stays empty and the scroller remains blank.
            if (t.Result != null && t.Result.Count() > 0) {
                _topics = t.Result.OrderBy(x => x.TopicName).ToList();
                // Counts are recomputed before the tiles are built so that the top-level tiles
                // show the loaded topics' totals.
                OnFollowedTopicsUpdated();
                PlayerScroller.Initialize(SetElementContentAction, _topics.FindAll(x => x.ParentId == Guid.Empty), PlayerTilePrefab, false, ScrollerTopDistance, true);
            }
        });
        BackButton.Instance.OverrideBackButtonColor(Color.white);
        BackButton.Instance.HideBackButton();
        contentslider.Init();
        // Removing before adding keeps a single subscription even when Show runs repeatedly.
        TopicManager.FollowedTopicsUpdated -= OnFollowedTopicsUpdated;
        TopicManager.FollowedTopicsUpdated += OnFollowedTopicsUpdated;
        // This sets the button state immediately; _topics is still empty here, so the counts are
        // recomputed again when the load finishes.
        OnFollowedTopicsUpdated();
        ContentLoaded();
    }

    private void OnFollowedTopicsUpdated() {
        if (TopicManager.Instance.FollowedTopics.Count > 0) {
            if (ContinueImage != null) {
                ContinueImage.color = BlueButtonColor;
            }
            else {
                ContinueImageSVG.color = BlueButtonColor;
            }
            ContinueText.text = LanguageManager.Instance.GetString("__FINISH").ToUpper();
        }
        else {
            if (ContinueImage != null) {
                ContinueImage.color = GreyButtonColor;
            }
            else {
                ContinueImageSVG.color = GreyButtonColor;
            }
            ContinueText.text = LanguageManager.Instance.GetString("PICK_TOPIC_PAGE_NOTHING_PICKED").ToUpper();
        }
        // Counts are reset on every call so that repeated events do not accumulate.
        var topTopics = _topics.FindAll(x => x.ParentId == Guid.Empty);

        /// HIGHLIGH TOPIC
        foreach (var topTopic in topTopics) {
            topTopic.FollowedChildrenCount = 0;
        }
        foreach (var topic in TopicManager.Instance.FollowedTopics) {
            var matches = _topics.FindAll(x => x.TopicId == topic.Id);
            foreach (var match in matches) {
                if (match != null) {
                    // A followed child counts toward its parent, and a followed top-level topic
                    // counts toward itself. Following top topic A and two of its children gives A
                    // a count of 3.
                    var matchHigher = topTopics.Find(x => x.TopicId == match.ParentId || x.TopicId == match.TopicId);
                    if (matchHigher != null) {
                        matchHigher.FollowedChildrenCount++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The fourth argument passed to the tile is true only while the top level is showing, because
    /// _currentTopTopic is null there.
    /// </summary>
    public void SetElementContentAction(RectTransform rectTransform, object obj, int index) {
        var topic = obj as BrowsableTopic;
        rectTransform.GetComponent<PickTopicDisplayTile>().Init(topic, delegate (Guid idPicked) {
        }, OnTopicTab, _currentTopTopic == null, _isOnboarding);
    }

    private void OnTopicTab(Guid idTabbed) {
        var topic = _topics.Find(x => x.TopicId == idTabbed);
        // Only taps on top-level topics drill down; taps on child tiles change nothing here.
        if (topic != null && topic.ParentId == Guid.Empty) {
            DescriptionText.gameObject.SetActive(false);
            // The vertical scroll position is kept so that InnerBackClick can return to it.
            _savedPos = PlayerScroller.ContentAnchoredPosition.y;
            _currentTopTopic = topic;
            InternalBackButton.SetActive(true);
            InternalCloseButton.SetActive(false && _isOnboarding);
            HeaderText.text = topic.TopicName.ToUpper();
            HeaderText.rectTransform.anchoredPosition = new Vector2(!_isOnboarding ? HeaderPosWithButton : HeaderPosWithButton, HeaderText.rectTransform.anchoredPosition.y);
            var children = _topics.FindAll(x => x.ParentId == topic.TopicId);
            // The parent is inserted at index 0 so that it appears as the first tile above its
            // children.
            children.Insert(0, _currentTopTopic);
            SetScrollerTop(0);
            PlayerScroller.Initialize(SetElementContentAction, children, PlayerTilePrefab, false, 10, true);
        }
    }

    public override void HidePage() {
        // While the application is quitting, base hiding is skipped.
        if (!AppStateManager.ApplicationIsQuitting) {
            base.HidePage();
        }
    }

    public void InnerBackClick() {
        // This does nothing when the top level is already showing.
        if (_currentTopTopic != null) {
            DescriptionText.gameObject.SetActive(true);
            _currentTopTopic = null;
            InternalBackButton.SetActive(false);
            InternalCloseButton.SetActive(!_isOnboarding);
            HeaderText.text = LanguageManager.Instance.GetString("PICK_TOPIC_PAGE_HEADER").ToUpper();
            HeaderText.rectTransform.anchoredPosition = new Vector2(!_isOnboarding ? HeaderPosWithButton : HeaderPosWithoutButton, HeaderText.rectTransform.anchoredPosition.y);
            SetScrollerTop(150);
            PlayerScroller.Initialize(SetElementContentAction, _topics.FindAll(x => x.ParentId == Guid.Empty), PlayerTilePrefab, false, ScrollerTopDistance, true);
            // The saved position is applied after re-initializing, which rebuilds the list.
            PlayerScroller.SetSpecificPos(_savedPos);
        }
    }

    public void ContinueClick() {
        // Continue does nothing until at least one topic is followed, which matches the grey
        // button state. During onboarding, it leaves the page and then shows the ScrollerProfile
        // view.
        if (TopicManager.Instance.FollowedTopics.Count > 0) {
            PageController.Instance.BackFromCurrentPage();
            if (_isOnboarding) {
                NavigationManager.Instance.ShowView(Views.ScrollerProfile);
            }
        }
    }

    public void CloseClick() {
        PageController.Instance.BackFromCurrentPage();
    }
}
