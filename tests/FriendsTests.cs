/*
 * Drives friends, challenges and account linking end to end. Other players are created in the
 * server's store with tokens of their own, act by posting to server routes, and hear the server's
 * pushes on their own hub connections. The user's game is driven meanwhile by taps and calls run
 * on its thread. Challenges go both ways, and each ends in a match the user forfeits at once.
 * Friend requests are answered in a popup, the account overlay links an email or fails a Facebook
 * link, and a highscore card opens another player's profile. Tests undo the tutorial flag, hub
 * connections and open views in finally blocks or by going home.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameFixture;

/// <summary>
/// Friends, challenges and the account (issue 9): a challenge to a friend and its answer, friend
/// requests, and linking the guest account to an email or Facebook.
/// </summary>
[Collection("game")]
public class FriendsTests
{
    readonly GameFixture _fixture;

    public FriendsTests(GameFixture fixture)
    {
        _fixture = fixture;
    }

    /// <summary>A new player who is the user's friend; returns its token.</summary>
    string NewFriend(string firstName, out User friend)
    {
        // MakeFriend waits until the game's friend list shows the new friend, so on return the
        // player can be found on the category page.
        var token = _fixture.NewPlayer(firstName, out friend);
        _fixture.MakeFriend(friend.Id);
        return token;
    }

    /// <summary>The player's device connected to the hub: the last push of that name lands in pushed.</summary>
    HubConnection Listen(string token, string method, Action<string> pushed)
    {
        // The access token makes the server treat this connection as that player. StartAsync is
        // waited on so the listener is connected before anything is pushed, because a push sent
        // earlier would be missed. Each push overwrites the previous one, and the raw JSON is kept
        // for Newtonsoft to read.
        var hub = new HubConnectionBuilder().WithUrl(_fixture.Url + "/GameHub", o => o.AccessTokenProvider = () => Task.FromResult(token)).Build();
        hub.On<JsonElement>(method, x => pushed(x.GetRawText()));
        hub.StartAsync().Wait();
        return hub;
    }

    /// <summary>The match between the user and the friend is open; the user gives it up (playing it
    /// is another job) and the game ends it.</summary>
    void AssertMatchOpensThenForfeit(Guid homeId, Guid awayId)
    {
        // Waits for a match with these exact home and away players, then for the preview view. It
        // checks in the store that the match is in the Premier League category, then forfeits and
        // waits for the result, leaving no match open for later tests.
        Assert.True(_fixture.Host.RunUntil(() => MatchManager.CurrentMatch != null && MatchManager.CurrentMatch.HomeId == homeId && MatchManager.CurrentMatch.AwayId == awayId));
        Assert.True(_fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Preview));
        lock (Store) Assert.Equal(MatchDriver.PremierLeague, Store.Matches[MatchManager.CurrentMatch.Id].CategoryId);
        Engine.Run(() => MatchManager.Instance.ForfeitMatch(MatchManager.CurrentMatch.Id));
        Assert.True(_fixture.Host.RunUntil(() => MatchManager.CurrentMatchResult != null));
    }

    [Fact]
    public void ChallengeToAFriend_ReachesTheFriendAsAChallengeRequest_AndAcceptedCreatesTheirMatch()
    {
        User friend;
        var token = NewFriend("Chris", out friend);
        string pushed = null;
        var hub = Listen(token, "ChallengeRequest", x => pushed = x);
        // After the match tutorial the category page lists the friends; a tap challenges one.
        var hadTutorial = MatchDriver.SetTutorialHad(true);
        try
        {
            MatchDriver.OpenCategoryPage(_fixture);
            FindFriendsElement row = null;
            // The row is assigned inside the condition, so it holds the active friend row whose
            // team name matches once the wait succeeds.
            Assert.True(_fixture.Host.RunUntil(() => (row = UnityEngine.Object.FindObjectsOfType<FindFriendsElement>().FirstOrDefault(x => x.gameObject.activeInHierarchy && x.TeamName.text == friend.TeamName)) != null));
            Engine.Run(row.OnClick);

            Assert.True(_fixture.Host.RunUntil(() => pushed != null));
            // The push carries the request as the server made it: the user is the challenger, the
            // friend the opponent, and the category is the page's.
            var request = JsonConvert.DeserializeObject<MatchRequest>(pushed);
            Assert.Equal(UserManager.MyUserId, request.UserId);
            Assert.Equal(friend.Id, request.OpponentId);
            Assert.Equal(MatchDriver.PremierLeague, request.CategoryId);

            // The friend accepts: the challenger's game confirms and the match opens, the challenger at home.
            Assert.Equal("true", _fixture.Post(token, "matches/ChallengeReply", new { challenge = request, reply = true }));
            AssertMatchOpensThenForfeit(UserManager.MyUserId, friend.Id);
        }
        finally
        {
            MatchDriver.SetTutorialHad(hadTutorial);
            // Disposing waits for the hub to close, so the friend's connection does not outlive
            // the test.
            hub.DisposeAsync().AsTask().Wait();
            _fixture.GoHome();
        }
    }

    [Fact]
    public void ChallengeFromAFriend_ShowsInThePopup_ACancelClosesIt_AndTheAcceptedLeadsToTheirMatch()
    {
        User friend;
        var token = NewFriend("Dev", out friend);
        string accepted = null;
        var hub = Listen(token, "ChallengeAccepted", x => accepted = x);
        var popup = UnityEngine.Object.FindObjectOfType<ChallengePopup>();
        // Each call makes the friend challenge the user over HTTP. It waits until the popup is
        // fully faded in with the friend's name, then adds 0.1 seconds, and returns the request so
        // it can be cancelled or compared.
        Func<MatchRequest> challenge = () =>
        {
            var request = new MatchRequest { Id = Guid.NewGuid(), OpponentId = UserManager.MyUserId, CategoryId = MatchDriver.PremierLeague, LanguageId = MatchDriver.English };
            Assert.Equal("true", _fixture.Post(token, "matches/ChallengeFriend", new { request }));
            // Answered once faded in (the fade ends a frame after the popup is fully shown).
            Assert.True(_fixture.Host.RunUntil(() => popup.CanvasG.alpha >= 1 && popup.Name.text == friend.FullName));
            _fixture.Host.RunFrames(0.1f);
            return request;
        };
        try
        {
            _fixture.GoHome();
            var first = challenge();
            Assert.Equal("Premier League", popup.CategoryTitle.text);
            Assert.Equal("true", _fixture.Post(token, "matches/ChallengeCancel", new { request = first }));
            // Cancelling on the server hides the popup's canvas group rather than leaving it on
            // screen.
            Assert.True(_fixture.Host.RunUntil(() => !popup.CanvasG.gameObject.activeSelf));

            var second = challenge();
            // Tapping accept makes the friend's hub receive ChallengeAccepted with the second
            // request's Id, not the cancelled one's.
            _fixture.Host.Execute("tap ChallengePopup.RespondToChallenge true");
            Assert.True(_fixture.Host.RunUntil(() => accepted != null));
            Assert.Equal(second.Id, JsonConvert.DeserializeObject<MatchRequest>(accepted).Id);
            // The challenger still wants it: the match opens, the challenger at home.
            Assert.Equal("true", _fixture.Post(token, "matches/ChallengeResponse", new { response = second }));
            // Here the friend challenged the user, so the friend plays at home.
            AssertMatchOpensThenForfeit(friend.Id, UserManager.MyUserId);
        }
        finally
        {
            hub.DisposeAsync().AsTask().Wait();
            _fixture.GoHome();
        }
    }

    [Fact]
    public void FriendRequests_ShowOneAtATime_TheAcceptedMakesBothFriends_TheRejectedNot()
    {
        _fixture.GoHome();
        User first, second;
        var firstToken = _fixture.NewPlayer("Dana", out first);
        var secondToken = _fixture.NewPlayer("Eli", out second);
        Assert.Equal("true", _fixture.Post(firstToken, "friends/FriendRequest", new { userId = UserManager.MyUserId }));
        // Both requests are sent before the popup is read; the test expects them to be shown one
        // after the other.
        Assert.Equal("true", _fixture.Post(secondToken, "friends/FriendRequest", new { userId = UserManager.MyUserId }));

        // The popup's class is internal to the game: its parts by name.
        var popup = Host.ActiveComponents().First(x => x.GetType().Name == "FriendInvitePopup").transform;
        var shown = popup.Find("CanvasG").GetComponent<CanvasGroup>();
        var name = shown.transform.Find("Name").GetComponent<Text>();
        // Answered once faded in (the fade ends a frame after the popup is fully shown).
        Assert.True(_fixture.Host.RunUntil(() => shown.alpha >= 1 && name.text == first.FullName));
        _fixture.Host.RunFrames(0.1f);
        // The first request is accepted. The popup then shows the second requester, which is
        // rejected, and after that the popup hides.
        _fixture.Host.Execute("tap FriendInvitePopup.RespondToChallenge true");
        // The second request waited for the first to be answered.
        Assert.True(_fixture.Host.RunUntil(() => shown.alpha >= 1 && name.text == second.FullName));
        _fixture.Host.RunFrames(0.1f);
        _fixture.Host.Execute("tap FriendInvitePopup.RespondToChallenge false");
        Assert.True(_fixture.Host.RunUntil(() => !shown.gameObject.activeSelf));

        // Friendship is checked on both sides: in the game's list, and in each requester's own
        // GetFriends reply from the server, which is empty for the rejected one.
        Assert.True(_fixture.Host.RunUntil(() => FriendManager.Instance.Friendsx.Any(x => x.FriendId == first.Id && x.State == FriendState.FRIENDS)));
        Assert.DoesNotContain(FriendManager.Instance.Friendsx, x => x.FriendId == second.Id);
        var firstsFriends = JsonConvert.DeserializeObject<Friend[]>(_fixture.Post(firstToken, "friends/GetFriends", new { }));
        Assert.Contains(firstsFriends, x => x.FriendId == UserManager.MyUserId && x.State == FriendState.FRIENDS);
        Assert.Empty(JsonConvert.DeserializeObject<Friend[]>(_fixture.Post(secondToken, "friends/GetFriends", new { })));
    }

    /// <summary>Opens the user's own page and, from it, the overlay that links the account.</summary>
    HelpConnectOverlay OpenConnectOverlay()
    {
        _fixture.GoHome();
        while (NotificationManager.Instance.MessageText.gameObject.activeSelf) Engine.Run(NotificationManager.Instance.MessageOk);
        Engine.Run(() => PageController.Instance.ShowUserPage(UserManager.Instance.CurrentUser, UserPage.UserPageEntry.Last));
        _fixture.Host.Execute("tap UserPage.ConnectClick");
        return Active<HelpConnectOverlay>();
    }

    static void Type(ThinkInputField field, string text)
    {
        // The field's error text is read right after this call, so setting Text is taken to run
        // the field's check.
        Engine.Run(() => field.Text = text);
    }

    [Fact]
    public void EmailLink_RefusesATakenOrMalformedEmail_AndAddsANewOneToTheGuestAccount()
    {
        var overlay = OpenConnectOverlay();
        var before = UserManager.Instance.CurrentUser.Email;
        _fixture.Host.Execute("tap HelpConnectOverlay.StartEmailRegisterClick");
        Assert.True(overlay.EmailInputScreen.activeSelf);

        Type(overlay.Email, "not-an-email");
        // A malformed address shows the not-valid error on the field itself.
        Assert.Equal(LanguageManager.Instance.GetString("EMAIL_NOT_VALID_MSG"), overlay.Email.ErrorText.text);

        // An address the server already has gets the in-use message in a notification, and the
        // current user's email stays as it was.
        Type(overlay.Email, "anna@example.com");
        Type(overlay.Password, "secret1");
        Type(overlay.ConfirmPassword, "secret1");
        _fixture.Host.Execute("tap HelpConnectOverlay.ConfirmRegisterEmailClick");
        Assert.True(_fixture.Host.RunUntil(() => NotificationManager.Instance.MessageText.text == LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_IN_USE")));
        Assert.Equal(before, UserManager.Instance.CurrentUser.Email);
        Engine.Run(NotificationManager.Instance.MessageOk);

        // Only the email is typed again; the password fields keep the values already entered.
        var email = "guest-" + Guid.NewGuid().ToString("N") + "@example.com";
        Type(overlay.Email, email);
        _fixture.Host.Execute("tap HelpConnectOverlay.ConfirmRegisterEmailClick");
        Assert.True(_fixture.Host.RunUntil(() => UserManager.Instance.CurrentUser.Email == email));
        // The new address is checked both in the game's current user and in the store.
        lock (Store) Assert.Equal(email, Store.UserById(UserManager.MyUserId).Email);
        // The overlay closes onto the user's page.
        Assert.False(overlay.gameObject.activeSelf);
        Assert.IsType<UserPage>(PageController.Instance.currentPage);
    }

    [Fact]
    public void FacebookLink_FailsWithTheSignInServicesRefusalShownToTheUser()
    {
        var overlay = OpenConnectOverlay();
        _fixture.Host.Execute("tap HelpConnectOverlay.FacebookRegisterClick");

        // The shown message is the localized error followed by the sign-in library's no-session
        // error text. The overlay goes back to its sign-up screen with the loader hidden, and
        // nothing is linked in the store.
        Assert.Equal(LanguageManager.Instance.GetString("NUDGE_FB_LOGIN_ERROR") + Prime31.FacebookCombo.NO_SESSION_ERROR, NotificationManager.Instance.MessageText.text);
        Assert.True(NotificationManager.Instance.MessageText.gameObject.activeSelf);
        // Back on the first screen, and nothing linked.
        Assert.True(overlay.SignupScreen.activeSelf);
        Assert.False(overlay.LoaderScreen.activeSelf);
        lock (Store) Assert.False(Store.UserById(UserManager.MyUserId).FacebookConnect);
        Engine.Run(NotificationManager.Instance.MessageOk);
        // Tapping the background closes the overlay.
        _fixture.Host.Execute("tap HelpConnectOverlay.BackgroundTab");
        Assert.False(overlay.gameObject.activeSelf);
    }

    [Fact]
    public void AStrangersHighscoreCard_OpensTheirProfileAsTheServerHasThem_AnUnknownPlayerGivesTheMessage()
    {
        var premierLeagueNameHunter = new Guid("92ddf7d3-faea-43f3-abaa-ec604a2fe873");
        User stranger;
        var token = _fixture.NewPlayer("Dana", out stranger);
        // The team name is changed in the store after the player is made, so the profile page
        // showing it proves the page reads what the server currently has.
        lock (Store) stranger.TeamName = "Harbour Town";
        // A score posted under the new player's token puts that player on the mini game's
        // highscore list.
        _fixture.Post(token, "minigamehighscores/SetHighscore", new { miniGameId = premierLeagueNameHunter, score = 5 });
        _fixture.GoHome();
        Engine.Run(() => PageController.Instance.ShowMiniGameEntryPage(premierLeagueNameHunter, false));
        MiniGameHighscoreFriendCard card = null;
        // The card is found by its name text, which starts with the player's first name in upper
        // case.
        Assert.True(_fixture.Host.RunUntil(() => (card = UnityEngine.Object.FindObjectsOfType<MiniGameHighscoreFriendCard>().FirstOrDefault(x => x.gameObject.activeInHierarchy && x.NameText.text.StartsWith("DANA"))) != null));

        Engine.Run(card.OnClick);
        var page = (UserPage)PageController.Instance.currentPage;
        Assert.True(_fixture.Host.RunUntil(() => page.Header.text == stranger.FullName));
        Assert.Equal("Harbour Town", page.TeamName.text);

        // A friend id the server does not know gives the no-server-answer message instead of a
        // profile page.
        Engine.Run(() => PageController.Instance.ShowProfilePage(new Friend { FriendId = Guid.NewGuid(), State = FriendState.STRANGER }));
        Assert.True(_fixture.Host.RunUntil(() => NotificationManager.Instance.MessageText.gameObject.activeSelf));
        Assert.Equal(LanguageManager.Instance.GetString("SETTINGS_CONNECT_EMAIL_NO_SERVER_ANSWER"), NotificationManager.Instance.MessageText.text);
        Engine.Run(NotificationManager.Instance.MessageOk);
    }
}
