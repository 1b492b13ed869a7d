/*
 * Static wrappers for the server's players/ controller. Each call sends an action name and a flat
 * array of alternating parameter names and values through the shared WWWFactory. It returns the
 * task without awaiting it, for the caller to consume.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class PlayerProxy
{
    private static string CONTROLLER = "players/";

    public static Task<IEnumerable<Player>> GetSquad(Guid id)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Player>>(CONTROLLER + "GetSquad", new object[] { "id", id });
    }

    public static Task<Player> UpdatePlayer(Guid playerId, string attribute, object value)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Player>(CONTROLLER + "UpdatePlayer", new object[] { "playerId", playerId, "attribute", attribute, "value", value });
    }

    /// <summary>
    /// Sends every attribute in one request, where UpdatePlayer sends one name and value per call.
    /// </summary>
    public static Task<Player> MultiUpdatePlayer(Guid playerId, Dictionary<string,object> attributes)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Player>(CONTROLLER + "MultiUpdatePlayer", new object[] { "playerId", playerId, "attributes", attributes });
    }

    public static Task<IEnumerable<Player>> UpdateSquad(IEnumerable<Player> squad)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Player>>(CONTROLLER + "UpdateSquad", new object[] { "squad", squad });
    }
}
