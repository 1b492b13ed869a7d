/*
 * Fetches mini-game data through the shared WWWFactory singleton. Each method joins the
 * "minigames/" prefix to an action name, passes any arguments as alternating name and value pairs,
 * and returns the factory's task without awaiting it. The two instance methods fill the IProxy
 * contract; the rest are static and need no instance.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

using Think.Data.Models;

public class MiniGameProxy : IProxy<List<MiniGame>>
{
    /// <summary>
    /// Prefix joined to every action name, so CONTROLLER + "GetMiniGames" gives
    /// "minigames/GetMiniGames"; the trailing slash is what separates the two parts.
    /// </summary>
    private static string CONTROLLER ="minigames/";

    #region Implement Interface

    /// <summary>
    /// Fetches the full list from the GetMiniGames action and sends no parameters.
    /// </summary>
    public Task<List<MiniGame>> GetData(System.Guid? associatedId = null)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGame>>(CONTROLLER + "GetMiniGames");
    }

    /// <summary>
    /// Incremental counterpart to GetData: the caller's last known VersionObject is sent under the
    /// name "lastVersion" to GetMiniGamesUpdates.
    /// </summary>
    public Task<List<MiniGame>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGame>>(CONTROLLER + "GetMiniGamesUpdates",
                                                     "lastVersion", lastUpdated);
    }
    #endregion
    /// <summary>
    /// Gets the QuestionBoolean items for one mini-game, keyed by the "miniGameId" parameter.
    /// </summary>
    public static Task<List<QuestionBoolean>> GetQuestionsForMinigame(Guid miniGameId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<QuestionBoolean>>(CONTROLLER + "GetQuestionsForMinigame",
                                                                            "miniGameId", miniGameId);
    }
    public static Task<MiniGame> GetMinigame(Guid miniGameId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<MiniGame>(CONTROLLER + "GetMiniGame","miniGameId",miniGameId);
    }
    /// <summary>
    /// Overload that adds "languageId" to the same GetMiniGame action; the one-argument form above
    /// sends only "miniGameId".
    /// </summary>
    public static Task<MiniGame> GetMinigame(Guid miniGameId, Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<MiniGame>(
            CONTROLLER + "GetMiniGame",
            "miniGameId", miniGameId,
            "languageId", languageId);
    }
    /// <summary>
    /// Batch form: the whole id list goes as one "miniGameIds" value beside a single "languageId",
    /// in one GetListOfMiniGames call rather than one GetMinigame call per id.
    /// </summary>
    public static Task<List<MiniGame>> GetMinigames(List<Guid> miniGameIds, Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGame>>(CONTROLLER + "GetListOfMiniGames",
                                                                     "miniGameIds",miniGameIds,
                                                                     "languageId",languageId);
    }
    public static Task<List<MiniGame>> GetMiniGameList(string listName,Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGame>>(CONTROLLER + "GetMiniGameList",
                                                                     "listName",listName,
                                                                     "languageId",languageId);
    }

    /// <summary>
    /// The quoted names, including the spelling "searchQuerry", are what get sent, so renaming the
    /// C# parameter changes nothing but editing the quoted string does.
    /// </summary>
    public static Task<List<MiniGame>> SearchMiniGames(string searchQuerry, List<Guid> questionLanguages)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGame>>(CONTROLLER + "SearchMiniGames",
                                                                     "searchQuerry",searchQuerry,
                                                                     "questionLanguages",questionLanguages);
    }

    public static Task<List<MiniGame>> GetDebugMiniGames()
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGame>>(CONTROLLER + "GetDebugMiniGames");
    }
}
