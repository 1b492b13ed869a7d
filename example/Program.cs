using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: starts the game-server stand-in, builds the scene in code, points the game at the
/// server, runs the frame loop and takes a user's lines (from standard input or a file).
/// Settings (environment): GAME_SERVER_PORT (default 5071), GAME_DATA_DIR (the device's storage,
/// default a folder under the temp path), GAME_LOG (1: the game's log on standard error).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        var port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "5071";
        var dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Path.GetTempPath(), "football-quiz");
        var url = "http://127.0.0.1:" + port;

        using (GameServer.GameServerHost.Start(url))
        {
            Start(url, dataDir);
            var host = new Host();
            var input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            // Frames run between commands; each command runs when it arrives.
            while (!lines.IsCompleted)
            {
                string line;
                if (lines.TryTake(out line, 0))
                {
                    Console.Write(host.Execute(line));
                }
                else
                {
                    host.RunFrames(Engine.FrameStep);
                }
            }
            Engine.SendToAll("OnApplicationQuit");
        }
        return 0;
    }

    /// <summary>Engine settings, the game's server address, then the scene.</summary>
    public static void Start(string serverUrl, string dataDir)
    {
        Engine.Init(dataDir);
        if (Environment.GetEnvironmentVariable("GAME_LOG") == "1") Debug.Output = Console.Error;
        Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
        Engine.Run(Scene.Build);
    }
}
