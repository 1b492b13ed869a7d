using System;
using System.Collections.Generic;
using Think.Data.Models;

/// <summary>
/// Holds the topics the user follows and the server's topic content lists for the home feed;
/// fetches a topic and follows or unfollows it on the server.
/// </summary>
public class TopicManager : DataManager<TopicManager>
{
    public static event Action FollowedTopicsUpdated;

    public List<Topic> FollowedTopics = new List<Topic>();

    private FollowedTopicsDataHandler _followedHandler;
    private DelegatedDataHandlerList<TopicContent> _relevantHandler;
    private DelegatedDataHandlerList<TopicContent> _profileViewHandler;

    /// <summary>
    /// Content picked for the user from the topics they follow.
    /// </summary>
    public List<TopicContent> RelevantDataForUserList
    {
        get { return _relevantHandler.Data; }
    }

    public List<TopicContent> ProfileViewList
    {
        get { return _profileViewHandler.Data; }
    }

    protected override void Awake()
    {
        _followedHandler = new FollowedTopicsDataHandler();
        _relevantHandler = ContentListHandler("RelevantDataForUser");
        _profileViewHandler = ContentListHandler("ProfileView");

        _dataHandlers.Add(_followedHandler);
        _dataHandlers.Add(_relevantHandler);
        _dataHandlers.Add(_profileViewHandler);

        _followedHandler.DataReady += OnFollowedTopicsUpdated;
        _followedHandler.DataUpdated += OnFollowedTopicsUpdated;

        base.Awake();
    }

    /// <summary>
    /// No comparer: each fetch replaces the list.
    /// </summary>
    private DelegatedDataHandlerList<TopicContent> ContentListHandler(string listName)
    {
        return new DelegatedDataHandlerList<TopicContent>("topic_content_" + listName, () => TopicProxy.GetTopicContentList(listName, Singleton<LanguageManager>.Instance.CurrentUILanguage.Id), null, DataRefreshTimes.BASE);
    }

    private void OnFollowedTopicsUpdated()
    {
        FollowedTopics = _followedHandler.Data;
        if (FollowedTopicsUpdated != null)
            FollowedTopicsUpdated();
    }

    /// <summary>
    /// Calls back only when the server returned the topic.
    /// </summary>
    public void GetTopic(Guid topicId, Action<Topic> done)
    {
        _followedHandler.AddTask(TopicProxy.GetTopic(topicId, Singleton<LanguageManager>.Instance.CurrentUILanguage.Id), (success, topic) =>
        {
            if (success)
                _followedHandler.OnMainThread(() => done(topic));
        });
    }

    /// <summary>
    /// The topic joins FollowedTopics once the server has accepted the follow.
    /// </summary>
    public void FollowTopic(Topic topic)
    {
        _followedHandler.AddTask(TopicProxy.FollowTopic(topic.Id), (success, result) =>
        {
            if (success && result)
            {
                _followedHandler.AddTopic(topic);
                RefreshContentLists();
            }
        });
    }

    public void UnFolowTopic(Topic topic)
    {
        _followedHandler.AddTask(TopicProxy.UnFollowTopic(topic.Id), (success, result) =>
        {
            if (success && result)
            {
                _followedHandler.RemoveTopic(topic.Id);
                RefreshContentLists();
            }
        });
    }

    /// <summary>
    /// The content lists depend on the topics followed, so a follow or unfollow fetches them again.
    /// </summary>
    private void RefreshContentLists()
    {
        _relevantHandler.RefreshData();
        _profileViewHandler.RefreshData();
    }
}
