/*
 * Each test drives the running game through the fixture's host, tapping controls by name and
 * running frames until a condition holds, then checks both the client managers and the server-side
 * Store, which is locked on every read or write. Rows are gathered afresh whenever an index is
 * needed for a tap. Event handlers hooked onto game managers are removed in a finally block, so a
 * failed assert does not leave them attached for later tests in the shared collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using Think.Data.Models;
using UnityEngine;
using Xunit;
using static GameFixture;

/// <summary>
/// Notifications (issue 13): a friend request answered from its row in the notifications tab, a
/// local notification scheduled and delivered, and the push registration at the server.
/// </summary>
[Collection("game")]
public class NotificationTests
{
    readonly GameFixture _fixture;

    public NotificationTests(GameFixture fixture)
    {
        _fixture = fixture;
        // xUnit builds a new instance for each fact, so every test here starts from the home view.
        _fixture.GoHome();
    }

    static List<NotificationItemUI> Rows()
    {
        // Builds a new list on each call, so any row index is taken from the rows as they stand at
        // that moment.
        return Host.ActiveComponents().OfType<NotificationItemUI>().ToList();
    }

    [Fact]
    public void AcceptingAFriendRequestFromItsRow_MakesTheSenderAFriend_AndMarksTheRowsAction()
    {
        User sender;
        // The "N" format gives 32 hex digits with no dashes, so the name gets a random
        // six-character suffix and the sender's row can be told apart from rows left by earlier
        // senders.
        var token = _fixture.NewPlayer("Sender " + Guid.NewGuid().ToString("N").Substring(0, 6), out sender);
        // Sent while the user looks at the notifications tab (the home view's popup shows only on
        // the home views); its push puts the sender in the friend list.
        _fixture.Host.Execute("tap FooterElementNotifications.OnClick");
        // Posted with the sender's token, so the server treats the sender as the one asking.
        _fixture.Post(token, "friends/FriendRequest", new { userId = UserManager.MyUserId });
        // Any friend-list entry for the sender counts here; the FRIENDS state is only expected
        // after the accept below.
        Assert.True(_fixture.Host.RunUntil(() => FriendManager.Instance.Friendsx.Exists(x => x.FriendId == sender.Id)));

        // Leaving for Search and coming back reopens the tab, so the list is loaded again and
        // includes the new notification.
        _fixture.Host.Execute("tap FooterElementSearch.OnClick");
        _fixture.Host.Execute("tap FooterElementNotifications.OnClick");
        Assert.True(_fixture.Host.RunUntil(() => Rows().Exists(x => x.Message.text.Contains(sender.FullName))));
        var rows = Rows();
        // Single fails if two rows name the sender, which the unique suffix prevents.
        var row = rows.Single(x => x.Message.text.Contains(sender.FullName));
        // It came after the last look at the list: under the recent header, above the older ones.
        Assert.Equal(LanguageManager.Instance.GetString("NOTIFICATION_SCROLLER_RECENT").ToUpper(), rows[0].HeaderOnly.text);
        Assert.True(row.OnlineDot.gameObject.activeSelf);

        // The index comes from the same list the row was found in, taken before the tap changes
        // anything.
        _fixture.Host.Execute("tap NotificationItemUI[" + rows.IndexOf(row) + "].ClickActionLeft");
        Assert.True(_fixture.Host.RunUntil(() => FriendManager.Instance.Friendsx.Exists(x => x.FriendId == sender.Id && x.State == FriendState.FRIENDS)));
        lock (Store) Assert.True(Store.AreFriends(sender.Id, UserManager.MyUserId));
        Assert.False(row.ActionContent.activeSelf);
        Assert.True(row.ActionTakenContent.activeSelf);
        Assert.Equal(LanguageManager.Instance.GetString("NOTIFICATION_ACTION_FRIEND_REQUEST_ACCEPT").ToUpper(), row.ActionTaken.text);
        // The client's own notification item also records which action was taken.
        Assert.Equal(NotificationItem.NotificationItemAction.Accept, NotificationItemManager.Instance.NotificationItems.Single(x => x.SenderId == sender.Id).ActionTaken);
    }

    [Fact]
    public void RequestsFromSendersNotInTheFriendList_AreAcceptedAndRejectedFromTheirRows()
    {
        // Requests the server holds that came while no push reached the device: the friend list
        // fetched earlier has neither sender.
        User accepted, rejected;
        _fixture.NewPlayer("Fay", out accepted);
        _fixture.NewPlayer("Gus", out rejected);
        lock (Store)
        {
            foreach (var sender in new[] { accepted, rejected })
            {
                // The pair is stored as sender then receiver, which is the order the check at the
                // end of this test reads through x[0].
                Store.FriendRequests.Add(new[] { sender.Id, UserManager.MyUserId });
                Store.Notify(Store.UserById(UserManager.MyUserId), sender, NotificationItem.NotificationItemType.FriendRequest, "NOTIFICATION_FRIEND_REQUEST", sender.Id.ToString(), sender.FullName);
            }
        }
        _fixture.Host.Execute("tap FooterElementNotifications.OnClick");
        Assert.True(_fixture.Host.RunUntil(() => Rows().Exists(x => x.Message.text.Contains(rejected.FullName))));
        // With neither sender in the friend list, accepting and rejecting must work from the
        // notification rows alone.
        Assert.DoesNotContain(FriendManager.Instance.Friendsx, x => x.FriendId == accepted.Id || x.FriendId == rejected.Id);

        // The index is looked up again before each tap, because the first tap may change the rows.
        _fixture.Host.Execute("tap NotificationItemUI[" + Rows().FindIndex(x => x.Message.text.Contains(accepted.FullName)) + "].ClickActionLeft");
        _fixture.Host.Execute("tap NotificationItemUI[" + Rows().FindIndex(x => x.Message.text.Contains(rejected.FullName)) + "].ClickActionRight");
        // Waits until exactly these two rows show their action-taken content.
        Assert.True(_fixture.Host.RunUntil(() => Rows().Count(x => x.ActionTakenContent.activeSelf && (x.Message.text.Contains(accepted.FullName) || x.Message.text.Contains(rejected.FullName))) == 2));
        lock (Store)
        {
            Assert.True(Store.AreFriends(accepted.Id, UserManager.MyUserId));
            Assert.False(Store.AreFriends(rejected.Id, UserManager.MyUserId));
            // Both requests are gone from the server, whichever way each one was answered.
            Assert.DoesNotContain(Store.FriendRequests, x => x[0] == accepted.Id || x[0] == rejected.Id);
        }
    }

    [Fact]
    public void ALocalNotification_ReachesTheReceiverWithItsDataWhenItsTimeComes_AndACancelledOneDoesNot()
    {
        var manager = NotificationItemManager.Instance;
        var received = new List<LocalPushNotificationData>();
        Action<LocalPushNotificationData> onPush = x => received.Add(x);
        manager.LocalPushReciever.RecievedLocalPush += onPush;
        try
        {
            Engine.Run(() =>
            {
                manager.LocalPushScheduler.ScheduleLocalMessage("Lives", "Your lives are back", TimeSpan.FromSeconds(2), new LocalPushNotificationData());
                var cancelled = manager.LocalPushScheduler.ScheduleLocalMessage("Other", "Cancelled", TimeSpan.FromSeconds(1), new LocalPushNotificationData());
                manager.LocalPushScheduler.CancelLocalMessage(cancelled);
            });
            // By 1.5 s the cancelled message's 1 s delay has passed and the kept one's 2 s delay
            // has not, so nothing should have arrived yet.
            _fixture.Host.RunFrames(1.5f);
            Assert.Empty(received);
            Assert.True(_fixture.Host.RunUntil(() => received.Count > 0, 2f));
            // An extra second gives a late delivery of the cancelled message time to show up, so
            // that Single can then demand exactly one.
            _fixture.Host.RunFrames(1f);
            Assert.NotNull(Assert.Single(received));
        }
        finally
        {
            manager.LocalPushReciever.RecievedLocalPush -= onPush;
        }
    }

    [Fact]
    public void SigningIn_RegistersTheDeviceForPush_AndStoresItAtTheServer()
    {
        var install = AppStateManager.Instance.InstallId;
        string registrationId = null;
        Action<string> onRegistered = x => registrationId = x;
        GoogleCloudMessagingManager.registrationSucceededEvent += onRegistered;
        try
        {
            // With the device entry removed, the wait that follows can pass only through a fresh
            // registration made by signing in again.
            lock (Store) Store.Devices.Remove(install);
            Engine.Run(() => AuthenticationManager.Instance.Reauthenticate());
            Assert.True(_fixture.Host.RunUntil(() => { lock (Store) return Store.Devices.ContainsKey(install); }));
            Assert.NotNull(registrationId);
            lock (Store)
            {
                Assert.Equal(UserManager.MyUserId, Store.Devices[install].UserId);
                // The server stores the same push id that the registration event reported.
                Assert.Equal(registrationId, Store.Devices[install].PushId);
            }
        }
        finally
        {
            GoogleCloudMessagingManager.registrationSucceededEvent -= onRegistered;
        }
    }
}
