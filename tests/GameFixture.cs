using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// One running game per test run, as the example starts it: the game-server stand-in on this
/// machine, the scene built in code, the boot run to the home view.
/// </summary>
public sealed class GameFixture : IDisposable
{
    public readonly Host Host = new Host { SleepMs = 2 };
    public readonly string Url;
    readonly IDisposable _server;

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

    /// <summary>Makes the guest follow exactly these topics on the server, and waits until the game
    /// has fetched its followed topics and the topic content lists again.</summary>
    public void FollowOnly(params Guid[] topicIds)
    {
        var store = GameServer.GameServerHost.Store;
        lock (store) store.FollowedTopics[UserManager.MyUserId] = new System.Collections.Generic.List<Guid>(topicIds);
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
