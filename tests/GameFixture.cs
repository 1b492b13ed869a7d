using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
        Program.Start(Url, Path.Combine(Path.GetTempPath(), "quiz-tests-" + Guid.NewGuid().ToString("N")));
        Host.RunUntil(() => NavigationManager.Instance.CurrentViewType == Views.ScrollerProfile, 60f);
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
