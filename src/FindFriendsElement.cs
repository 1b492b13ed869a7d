using System;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a page's friend list: name (the searched part in bold), team and picture. A tap on a
/// friend hands the friend's id to the page; in a search list, a tap on someone who is not a friend
/// opens their profile.
/// </summary>
public class FindFriendsElement : MonoBehaviour
{
    public Text Name;
    public Text TeamName;
    public RawImage ProfileImage;

    private Friend _friend;
    private Action<Guid> _onClick;
    private bool _isSearch;

    public void SetUp(Friend friend, Action<Guid> onClick, bool isSearch = false, string query = null)
    {
        _friend = friend;
        _onClick = onClick;
        _isSearch = isSearch;

        Name.text = Highlight(friend.FullName, query);
        TeamName.text = friend.TeamName;
        Singleton<ImageManager>.Instance.GetImageStaqndard(friend.ImageUrlFull, ImageSetting.IsProfileImage, ProfileImage);
    }

    public void OnClick()
    {
        if (_friend.State != FriendState.FRIENDS && _isSearch)
            Singleton<PageController>.Instance.ShowProfilePage(_friend);
        else
            _onClick(_friend.FriendId);
    }

    private static string Highlight(string name, string query)
    {
        int at = string.IsNullOrEmpty(query) ? -1 : name.IndexOf(query, StringComparison.OrdinalIgnoreCase);
        if (at < 0)
            return name;
        return name.Substring(0, at) + "<b>" + name.Substring(at, query.Length) + "</b>" + name.Substring(at + query.Length);
    }
}
