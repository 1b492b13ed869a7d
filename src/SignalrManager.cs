using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;

/// <summary>
/// The SignalR connections to the server's hubs (BaseUrl/hubName, with the signed-in user's
/// token). Pushes reach their subscribed handlers on the main thread. Each push carries one
/// argument.
/// </summary>
public class SignalrManager : Singleton<SignalrManager>
{
    private readonly Dictionary<string, HubConnection> _hubs = new Dictionary<string, HubConnection>();

    /// <summary>
    /// The hub's connection, made on first use and started by Reconnect.
    /// </summary>
    internal HubConnection GetHub(string hubName)
    {
        HubConnection hub;
        if (!_hubs.TryGetValue(hubName, out hub))
        {
            var authentication = Singleton<AuthenticationManager>.Instance;
            hub = new HubConnectionBuilder()
                .WithUrl(Singleton<ConnectionManager>.Instance.BaseUrl + "/" + hubName, options =>
                {
                    options.AccessTokenProvider = () => Task.FromResult(authentication.AuthToken.Token);
                })
                .Build();
            _hubs.Add(hubName, hub);
        }
        return hub;
    }

    /// <summary>
    /// The handler gets the push's arguments as they came (JSON elements).
    /// </summary>
    public void SubscribeToServerCall(string method, Action<object[]> handler, string hub)
    {
        var threads = Singleton<ThreadManager>.Instance;
        GetHub(hub).On(method, new[] { typeof(JsonElement) }, args =>
        {
            threads.RunOnMainThread(() => handler(args));
            return Task.CompletedTask;
        });
    }

    /// <summary>
    /// The handler gets the push's argument read into T.
    /// </summary>
    public void SubscribeToServerCall<T>(string method, Action<T> handler, string hub)
    {
        SubscribeToServerCall(method, args => handler(JsonConvert.DeserializeObject<T>(((JsonElement)args[0]).GetRawText())), hub);
    }

    /// <summary>
    /// Stops each hub's connection (stopCurrent) and starts it again (startAgain), so a new token
    /// is used; with only startAgain a stopped connection is started.
    /// </summary>
    public void Reconnect(bool stopCurrent, bool startAgain)
    {
        foreach (var hub in _hubs.Values)
        {
            Restart(hub, stopCurrent, startAgain);
        }
    }

    async void Restart(HubConnection hub, bool stopCurrent, bool startAgain)
    {
        try
        {
            if (stopCurrent)
            {
                await hub.StopAsync().ConfigureAwait(false);
            }
            if (startAgain && hub.State == HubConnectionState.Disconnected)
            {
                await hub.StartAsync().ConfigureAwait(false);
            }
        }
        catch (Exception e)
        {
            DebugManager.LogWarning("SignalR connection failed: " + e.Message);
        }
    }
}
