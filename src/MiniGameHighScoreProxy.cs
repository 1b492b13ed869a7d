using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;
using Think.Utilities;


/// <summary>
/// Static wrappers for the mini-game high score endpoints.
/// </summary>
public class MiniGameHighScoreProxy
{
    /// <summary>
    /// No hyphen here, unlike the challenges prefix. Each prefix follows its own server route.
    /// </summary>
    private static string CONTROLLER = "minigamehighscores/";


    /// <summary>
    /// gets all the current highscores for all minigames
    /// </summary>
    /// <returns></returns>
    public static Task<IEnumerable<MiniGameHighscore>> GetHighscores()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<MiniGameHighscore>>(CONTROLLER + "GetHighscores");
    }    
    
    /// <summary>
    /// gets all the current highscores for the minigame in question
    /// </summary>
    /// <returns></returns>
    public static Task<IEnumerable<MiniGameHighscore>> GetHighscores(Guid minigameId)
    {
        // Here the id goes into the path instead of the name/value array. Guid.ToString() gives
        // the hyphenated 36-character form, for example "GetHighscores/" followed by 8-4-4-4-12
        // hex digits.
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<MiniGameHighscore>>(CONTROLLER + "GetHighscores/" + minigameId.ToString());
    }

    /// <summary>
    /// gets the highscore that was recorded during the week supplied for the minigame in question. pass 0 to get the highscores
    /// for this week
    /// </summary>
    /// <param name="miniGameId"></param>
    /// <param name="week"></param>
    /// <returns></returns>
    public static Task<List<MiniGameHighscore>> GetHighscoresFromWeek(Guid miniGameId, int week)
    {
        // A week of 0 asks for the current week, as the summary says.
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGameHighscore>>(CONTROLLER + "GetHighscoresFromWeek", new object[] { "miniGameId", miniGameId, "week", week });
    }

    /// <summary>
    /// sets a highscore for the current user
    /// </summary>
    /// <param name="miniGameId"></param>
    /// <param name="score"></param>
    /// <returns></returns>
    public static Task<bool> SetHighscore(Guid miniGameId, int score)
    {
        // score is sent as-is, so any filtering against a stored best is left to the server.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SetHighscore", new object[] { "miniGameId", miniGameId, "score", score });
    }
}
