using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;
using Think.Utilities;

/// <summary>
/// Static wrappers for the mini-game challenge endpoints, which all go through WWWFactory.
/// </summary>
public class MiniGameChallengesProxy
{
    /// <summary>
    /// Must match the server route exactly, hyphen and trailing slash included, because action
    /// names are appended directly.
    /// </summary>
    private static string CONTROLLER = "minigame-challenges/";

    /// <summary>
    /// gets any and all challenges for the user that still need a score for them
    /// </summary>
    /// <returns></returns>
    public static Task<IEnumerable<MiniGameChallenge>> GetIncompletedChallengesForUser()
    {
        // No argument array is passed, so the server sees no parameters. The result comes back as
        // an IEnumerable, so callers wanting a count or an index must copy it first.
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<MiniGameChallenge>>(CONTROLLER + "GetIncompletedChallengesForUser");
    }

    /// <summary>
    /// gets all completed challenges for the user for the minigame in question
    /// </summary>
    /// <param name="miniGameId"></param>
    /// <returns></returns>
    public static Task<List<MiniGameChallenge>> GetUserCompletedChallengesForMiniGame(Guid miniGameId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<MiniGameChallenge>>(CONTROLLER + "GetUserCompletedChallengesForMiniGame", new object[] { "miniGameId", miniGameId });
    }

    /// <summary>
    /// challenges another user
    /// </summary>
    /// <param name="challenge"></param>
    /// <returns></returns>
    public static Task<bool> Challenge(MiniGameChallenge challenge)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "Challenge", new object[] { "challenge", challenge });
    }

    /// <summary>
    /// responds to the challenge with the challenged user's score
    /// </summary>
    /// <param name="challenge"></param>
    /// <returns></returns>
    public static Task<bool> ChallengeResponse(MiniGameChallenge challenge)
    {
        // The action name is the same as in MatchProxy, but the controller prefix sends it to a
        // different route.
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "ChallengeResponse", new object[] { "challenge", challenge });
    }
}
