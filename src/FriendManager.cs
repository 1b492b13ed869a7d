using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prime31;
using Think.Data.Models;

/// <summary>
/// Holds the user's friends and friend requests, answers requests, searches for new players and
/// keeps the friends' online state from the server's pushes.
/// </summary>
public class FriendManager : DataManager<FriendManager>
{
    public static event Action FriendDataUpdated;
    public static event Action<Friend> FriendRequestRecieved;

    public List<Friend> Friendsx = new List<Friend>();

    private DelegatedDataHandlerList<Friend> _friendsHandler;

    protected override void Awake()
    {
        // No comparer: each fetch replaces the list, so friends removed on the server go too.
        _friendsHandler = new DelegatedDataHandlerList<Friend>("friends", () => FriendProxy.GetFriends().ContinueWith(t => t.Result.ToList()), null, DataRefreshTimes.BASE);
        _dataHandlers.Add(_friendsHandler);

        _friendsHandler.DataReady += OnFriendsUpdated;
        _friendsHandler.DataUpdated += OnFriendsUpdated;

        FriendProxy.FriendRequestRecieved += OnFriendRequestRecieved;
        FriendProxy.FriendRequestAnswered += OnFriendRequestAnswered;
        FriendProxy.FriendOnline += id => SetOnline(id, true);
        FriendProxy.FriendOffline += id => SetOnline(id, false);

        base.Awake();
    }

    private void OnFriendsUpdated()
    {
        Friendsx = _friendsHandler.Data;
        RaiseFriendDataUpdated();
    }

    private void RaiseFriendDataUpdated()
    {
        if (FriendDataUpdated != null)
            FriendDataUpdated();
    }

    private void OnFriendRequestRecieved(Friend friend)
    {
        _friendsHandler.RefreshData();
        if (FriendRequestRecieved != null)
            FriendRequestRecieved(friend);
    }

    private void OnFriendRequestAnswered(Friend friend)
    {
        _friendsHandler.RefreshData();
    }

    private void SetOnline(Guid friendId, bool online)
    {
        var friend = Friendsx.Find(x => x.FriendId == friendId);
        if (friend != null)
        {
            friend.Online = online;
            friend.LastOnline = DateTime.UtcNow;
            RaiseFriendDataUpdated();
        }
    }

    /// <summary>
    /// A new list ordered by standing, then name; onlyFriends leaves out requests and strangers.
    /// </summary>
    public List<Friend> GetSortedFriends(bool onlyFriends)
    {
        return Friendsx.Where(x => !onlyFriends || x.State == FriendState.FRIENDS).OrderBy(x => x.StandingSort).ThenBy(x => x.FullName).ToList();
    }

    /// <summary>
    /// Players matching the query on the server; ones already in the friend list come as they are
    /// there, the others as strangers.
    /// </summary>
    public void SearchNewFriends(string query, Action err, Action<List<Friend>, string> done)
    {
        _friendsHandler.AddTask(FriendProxy.FindFriends(query), (success, found) => _friendsHandler.OnMainThread(() =>
        {
            if (!success)
            {
                err();
                return;
            }

            done(found.Select(x => Friendsx.Find(f => f.FriendId == x.UserId) ?? new Friend()
            {
                FriendId = x.UserId,
                FirstName = x.FirstName,
                LastName = x.LastName,
                TeamName = x.TeamName,
                ImageUrl = x.ImageUrl,
                Verified = x.Verified,
                State = FriendState.STRANGER
            }).ToList(), query);
        }));
    }

    /// <summary>
    /// Makes friends of the user's Facebook friends who play, through the Facebook session.
    /// </summary>
    public void ConnectFacebookFriends()
    {
        _friendsHandler.AddTask(FriendProxy.ConnectFBFriends(FacebookCombo.getAccessToken()), (success, friends) =>
        {
            if (success)
                _friendsHandler.RefreshData();
        });
    }

    public void AcceptFriendRequest(Guid userId, Action<bool> done)
    {
        AnswerFriendRequest(FriendProxy.AcceptFriendRequest(userId), done);
    }

    public void RejectFriendRequest(Guid userId, Action<bool> done)
    {
        AnswerFriendRequest(FriendProxy.RejectFriendRequest(userId), done);
    }

    private void AnswerFriendRequest(Task<bool> request, Action<bool> done)
    {
        _friendsHandler.AddTask(request, (success, answered) => _friendsHandler.OnMainThread(() =>
        {
            if (success && answered)
                _friendsHandler.RefreshData();
            done(success && answered);
        }));
    }
}
