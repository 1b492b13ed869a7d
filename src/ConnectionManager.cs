using System;
using System.Net.Http;
using Think.Data.Models;

/// <summary>
/// Where the game server is (the GAME_SERVER_URL setting) and whether it can be reached.
/// </summary>
public class ConnectionManager : Singleton<ConnectionManager>
{
    private static readonly HttpClient _http = new HttpClient();

    public string BaseUrl
    {
        get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL"); }
    }

    public GoogleConnectionState GoogleConnection { get; private set; }

    /// <summary>
    /// Asks the server for any answer: Working until it comes, then Connected, or NoConnection when
    /// none can come.
    /// </summary>
    public void CheckGoogleConnection()
    {
        GoogleConnection = GoogleConnectionState.Working;
        _http.GetAsync(BaseUrl).ContinueWith(t =>
        {
            GoogleConnection = t.IsFaulted ? GoogleConnectionState.NoConnection : GoogleConnectionState.Connected;
        });
    }
}
