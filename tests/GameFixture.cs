using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Think.Data.Models;
using UnityEngine;
using Xunit;

/// <summary>
/// One running game per test run, as the example starts it: the game-server stand-in on this
/// machine, the scene built in code, the boot run to the home view.
/// </summary>
public sealed class GameFixture : IDisposable
{
    /// <summary>The seeded user Ben Walker (token ben-token).</summary>
    public static readonly Guid Ben = new Guid("71d4179e-be2d-5c39-b95f-c7cd75512779");

    public readonly Host Host = new Host { SleepMs = 2 };
    public readonly string Url;
    readonly IDisposable _server;

    /// <summary>What the server stand-in holds; lock it while reading or changing it.</summary>
    public static GameServer.Store Store
    {
        get { return GameServer.GameServerHost.Store; }
    }

    /// <summary>The first active instance of the component.</summary>
    public static T Active<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(x => x.gameObject.activeInHierarchy);
    }

    /// <summary>The cards of a tab's list, in the list's order.</summary>
    public static List<Card> Cards(Views view)
    {
        return NavigationManager.Instance.GetView(view).GetComponentInChildren<ContentScroll>().ScrollerObjectsList.Select(x => x.GetComponent<Card>()).ToList();
    }

    public GameFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = "http://127.0.0.1:" + port;
        _server = GameServer.GameServerHost.Start(Url);
        // Debug mode, as the example's runs set it: the footer shows the News tab.
        Environment.SetEnvironmentVariable("GAME_DEBUG", "1");
        Program.Start(Url, Path.Combine(Path.GetTempPath(), "quiz-tests-" + Guid.NewGuid().ToString("N")));
        if (!Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.ScrollerProfile, 60f))
        {
            throw new InvalidOperationException("The boot did not reach the home view.");
        }
    }

    /// <summary>Back to the home view with no page open, as a user would leave it.</summary>
    public void GoHome()
    {
        Engine.Run(() =>
        {
            PageController.Instance.CloseAllPages();
            NavigationManager.Instance.ShowView(Views.ScrollerProfile);
        });
        Host.RunFrames(1f);
    }

    /// <summary>Calls a server route as the user of the token (a seeded user's, or one made in the
    /// store); returns the reply's JSON.</summary>
    public string Post(string token, string route, object body)
    {
        using (var http = new HttpClient())
        {
            var request = new HttpRequestMessage(HttpMethod.Post, Url + "/" + route) { Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
            request.Headers.Add("Authorization", "Bearer " + token);
            return http.Send(request).Content.ReadAsStringAsync().Result;
        }
    }

    /// <summary>A new player in the server's store with a first name of its own; returns its token.</summary>
    public string NewPlayer(string firstName, out User user)
    {
        lock (Store)
        {
            user = Store.NewGuest();
            user.FirstName = firstName;
            return Store.NewToken(user);
        }
    }

    /// <summary>Makes the player the user's friend on the server, and waits until the game's friend
    /// list has it.</summary>
    public void MakeFriend(Guid id)
    {
        lock (Store)
        {
            if (!Store.AreFriends(id, UserManager.MyUserId)) Store.Friendships.Add(new[] { id, UserManager.MyUserId });
        }
        Engine.Run(() => FriendManager.Instance.RefreshData());
        if (!Host.RunUntil(() => FriendManager.Instance.Friendsx.Exists(x => x.FriendId == id && x.State == FriendState.FRIENDS)))
        {
            throw new InvalidOperationException("The game did not fetch its friends again.");
        }
    }

    /// <summary>Makes the guest follow exactly these topics on the server, and waits until the game
    /// has fetched its followed topics and the topic content lists again.</summary>
    public void FollowOnly(params Guid[] topicIds)
    {
        lock (Store) Store.FollowedTopics[UserManager.MyUserId] = new System.Collections.Generic.List<Guid>(topicIds);
        var followed = TopicManager.Instance.FollowedTopics;
        var relevant = TopicManager.Instance.RelevantDataForUserList;
        var profileView = TopicManager.Instance.ProfileViewList;
        Engine.Run(() => TopicManager.Instance.RefreshData());
        if (!Host.RunUntil(() => TopicManager.Instance.FollowedTopics != followed && TopicManager.Instance.RelevantDataForUserList != relevant && TopicManager.Instance.ProfileViewList != profileView))
        {
            throw new InvalidOperationException("The game did not fetch the topics again.");
        }
    }

    public void Dispose()
    {
        Engine.SendToAll("OnApplicationQuit");
        _server.Dispose();
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<GameFixture>
{
}

/// <summary>
/// Plays a match against the bot as a user would, through the game's own taps: asks for it on the
/// Premier League category page, shoots at the bot's keeper whenever the ball is the user's, and
/// answers each question right (or wrong, if asked).
/// </summary>
static class MatchDriver
{
    public static readonly Guid PremierLeague = new Guid("9a38e802-398b-5395-af9c-efdf3701d6eb");
    public static readonly Guid English = new Guid("14f241af-384a-4463-bb8b-745fb1c79fd2");
    static readonly string TutorialKey = "tutorial_had_" + TutorialType.match_overall;

    /// <summary>Marks the match tutorial as had or not; returns what it was.</summary>
    public static bool SetTutorialHad(bool had)
    {
        var was = StorageManager.Load<bool>(TutorialKey);
        StorageManager.Save(TutorialKey, had);
        return was;
    }

    public static CategoryPage OpenCategoryPage(GameFixture fixture)
    {
        fixture.GoHome();
        Category category = null;
        Engine.Run(() => CategoryManager.Instance.GetCategoryNew(PremierLeague, English, x => category = x));
        Assert.True(fixture.Host.RunUntil(() => category != null));
        Engine.Run(() => PageController.Instance.ShowCategoryPage(category, false));
        fixture.Host.RunFrames(0.5f);
        return GameFixture.Active<CategoryPage>();
    }

    /// <summary>Asks for a random match on the category page; waits until the match view plays it.</summary>
    public static void StartBotMatch(GameFixture fixture, bool ranked)
    {
        var page = OpenCategoryPage(fixture);
        Engine.Run(() => page.RandomTap(ranked));
        Assert.True(fixture.Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.Match && MatchManager.MyClientState == ClientState.Moving, 40f));
    }

    /// <summary>Plays until the condition holds: shoots when the ball is the user's (unless not
    /// aiming), answers each open question right (unless not).</summary>
    public static bool PlayUntil(GameFixture fixture, Func<bool> done, float maxSeconds, bool aim = true, bool right = true)
    {
        return fixture.Host.RunUntil(() =>
        {
            if (done()) return true;
            Act(aim, right);
            return false;
        }, maxSeconds);
    }

    static Move _shownMove;
    static float _shownAt;

    static void Act(bool aim, bool right)
    {
        var match = MatchManager.CurrentMatch;
        var move = MatchManager.Instance.MoveToBeSubmitted;
        if (aim && MatchManager.IsMyTurn && MatchManager.MyClientState == ClientState.Moving && move == null && GameCourtManager.Instance.MyPlayerDrag.DragEnabled)
        {
            var panel = GameFixture.Active<MatchViewDragPanel>();
            var keeper = UnityEngine.Object.FindObjectsOfType<PlayerController>().First(x => x.Player.UserId == MatchManager.OppUserId && x.Player.Position == Position.Goalkeeper);
            Engine.Run(() =>
            {
                panel.OnPointerDown(null);
                keeper.OnPointerEnter(null);
                panel.OnPointerUp(null);
            });
        }
        var buttons = GameFixture.Active<StandardQuestionButtons>();
        if (buttons != null && move != null && !QuestionOverlay._haveAnswered)
        {
            // A second to read the answers, as a player takes (the bot's answer times follow the
            // user's).
            if (move != _shownMove)
            {
                _shownMove = move;
                _shownAt = Time.time;
            }
            if (Time.time - _shownAt < 1f)
            {
                return;
            }
            var correct = match.Questions.Find(x => x.Id == move.QuestionId).CorrectAnswer.ToUpper();
            var index = buttons.ButtonTexts.FindIndex(x => x.text == correct);
            if (!right && index >= 0) index = buttons.ButtonTexts.FindIndex(x => x.text != correct);
            // Once the buttons show this question's answers.
            if (index >= 0) Engine.Run(() => buttons.AnswerClick(index));
        }
    }

    /// <summary>Gives up a match still in play, waits for the post-match page and goes home.</summary>
    public static void GiveUp(GameFixture fixture)
    {
        if (MatchManager.CurrentMatch != null && MatchManager.CurrentMatch.CompletedOn == null)
        {
            Engine.Run(() => MatchManager.Instance.ForfeitMatch(MatchManager.CurrentMatch.Id));
        }
        fixture.Host.RunUntil(() => PageController.Instance.currentPage is PostMatchPAgeManager, 20f);
        fixture.GoHome();
    }
}
