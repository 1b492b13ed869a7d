using System;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One topic of the pick-topics list. A top topic shows how many of its topics are followed and
/// opens them when tapped; in a top topic's list a tap follows or unfollows the topic.
/// </summary>
public class PickTopicDisplayTile : MonoBehaviour
{
    public Text NameText;
    public Text FollowedCountText;
    public GameObject FollowedObject;

    private BrowsableTopic _topic;
    private Action<Guid> _onPicked;
    private Action<Guid> _onTab;
    private bool _isTopList;

    /// <summary>
    /// onPicked gets the topic followed or unfollowed; onTab the top topic tapped; isTopList is
    /// true while the list shows the top topics.
    /// </summary>
    public void Init(BrowsableTopic topic, Action<Guid> onPicked, Action<Guid> onTab, bool isTopList, bool isOnboarding)
    {
        _topic = topic;
        _onPicked = onPicked;
        _onTab = onTab;
        _isTopList = isTopList;

        NameText.text = topic.TopicName.ToUpper();
        FollowedCountText.gameObject.SetActive(isTopList);
        FollowedCountText.text = topic.FollowedChildrenCount.ToString();
        FollowedObject.SetActive(!isTopList && IsFollowed());
    }

    private bool IsFollowed()
    {
        return Singleton<TopicManager>.Instance.FollowedTopics.Exists(x => x.Id == _topic.TopicId);
    }

    public void OnClick()
    {
        if (_isTopList)
        {
            _onTab(_topic.TopicId);
            return;
        }

        // The mark follows the tap at once, as on the topic page; the list follows the server.
        var topic = new Topic() { Id = _topic.TopicId, Title = _topic.TopicName };
        if (IsFollowed())
        {
            Singleton<TopicManager>.Instance.UnFolowTopic(topic);
            FollowedObject.SetActive(false);
        }
        else
        {
            Singleton<TopicManager>.Instance.FollowTopic(topic);
            FollowedObject.SetActive(true);
        }
        _onPicked(_topic.TopicId);
    }
}
