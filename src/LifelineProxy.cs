/*
 * Handles lifeline loading, use and receipt under "lifelines/" through the WWWFactory singleton.
 * Full loads and update loads both call the same GetLifelines action; they differ only in whether
 * a lastVersion argument is sent with the app version. The IProxy members read the app version
 * from the AppStateManager singleton, while the static getters take it from the caller.
 */
using Think.Data.Models;
using System;
using P31RestKit;
using System.Collections.Generic;
using System.Threading.Tasks;

public class LifelineProxy : IProxy<List<Lifeline>>
{
    private static string CONTROLLER = "lifelines/";

    /// <summary>
    /// Gets the lifeline updates.
    /// </summary>
    /// <returns>The lifeline updates.</returns>
    /// <param name="lastVersion">Last version.</param>
    public static Task<IEnumerable<Lifeline>> GetLifelineUpdates(VersionObject lastVersion, string appVersion)
    {
        // Calls the same action as GetLifelines, with lastVersion added so the request carries the
        // caller's known version.
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Lifeline>>(CONTROLLER + "GetLifelines", "lastVersion", lastVersion, "appVersion", appVersion);
    }

    /// <summary>
    /// Gets all the lifelines.
    /// </summary>
    /// <returns>The lifelines.</returns>
    public static Task<IEnumerable<Lifeline>> GetLifelines(string appVersion)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Lifeline>>(CONTROLLER + "GetLifelines", "appVersion", appVersion);
    }

    public static Task<bool> ReceivedLifeline(Guid matchId, LifelineState state)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ReceivedLifeline", "matchId", matchId, "state", state);
    }

    /// <summary>
    /// Uses the lifeline.
    /// </summary>
    /// <returns>The lifeline.</returns>
    /// <param name="matchId">Match identifier.</param>
    /// <param name="questionId">Question identifier.</param>
    /// <param name="lifelineStateId">lifeline state identifier.</param>
    public static Task<LifelineState> UseLifeline(Guid matchId, Guid questionId, Guid lifelineStateId, float usedAfter)
    {
        // All four values are sent, with usedAfter as a float; the returned LifelineState comes
        // from the server response.
        return Singleton<WWWFactory>.Instance.Invoke<LifelineState>(CONTROLLER + "UseLifeline", "matchId", matchId, "questionId", questionId, "lifelineStateId", lifelineStateId, "usedAfter", usedAfter);
    }

    public Task<List<Lifeline>> GetData(Guid? associatedId)
    {
        // associatedId is ignored; the current app version is read each time this is called.
        return Singleton<WWWFactory>.Instance.Invoke<List<Lifeline>>(CONTROLLER + "GetLifelines", "appVersion", Singleton<AppStateManager>.Instance.CurrentAppVersion);
    }

    public Task<List<Lifeline>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Lifeline>>(CONTROLLER + "GetLifelines", "lastVersion", lastUpdated, "appVersion", Singleton<AppStateManager>.Instance.CurrentAppVersion);
    }
}
