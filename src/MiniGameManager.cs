using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// Fetches and keeps mini games (single games for a day, and the home feed and feed matches lists),
/// fetches a game's questions with the use counts this device keeps for them, and starts a game by
/// creating the mini game controller.
/// </summary>
public class MiniGameManager : DataManager<MiniGameManager>
{
    private const string HOME_FEED_LIST = "HomeFeed";
    private const string FEED_MATCHES_LIST = "FeedMatches";

    public static bool IsPlaying;

    public GameObject MiniGameControllerPrefab;

    public List<MiniGame> HomeFeedList = new List<MiniGame>();
    public List<MiniGame> FeedMatchesList = new List<MiniGame>();

    private List<MiniGame> _miniGames = new List<MiniGame>();

    private Guid LanguageId
    {
        get { return UserManager.Instance.CurrentUser.LanguageId; }
    }

    /// <summary>
    /// Fetches the home feed and feed matches lists; done once both have answered.
    /// </summary>
    public override void RefreshData(Action<bool> onDone = null)
    {
        var home = MiniGameProxy.GetMiniGameList(HOME_FEED_LIST, LanguageId);
        var matches = MiniGameProxy.GetMiniGameList(FEED_MATCHES_LIST, LanguageId);
        Task.WhenAll(home, matches).ContinueWith(t =>
        {
            bool success = t.Status == TaskStatus.RanToCompletion && home.Result != null && matches.Result != null;
            if (success)
            {
                HomeFeedList = ReadyForClient(home.Result);
                FeedMatchesList = ReadyForClient(matches.Result);
            }
            if (onDone != null)
                onDone(success);
        });
    }

    public void GetMiniGame(Guid miniGameId, Action<MiniGame> returnAction)
    {
        MiniGame cached = GetCached(miniGameId);
        if (cached != null)
        {
            returnAction(cached);
            return;
        }

        MiniGameProxy.GetMinigame(miniGameId, LanguageId).ContinueWith(t =>
        {
            MiniGame game = t.Status == TaskStatus.RanToCompletion ? t.Result : null;
            if (game != null)
                ReadyForClient(new List<MiniGame> { game });
            returnAction(game);
        });
    }

    /// <summary>
    /// Returns the games in the order of the ids; only the ones not held are fetched.
    /// </summary>
    public void GetMiniGames(List<Guid> miniGameIds, Action<List<MiniGame>> returnAction)
    {
        List<Guid> missing = miniGameIds.Distinct().Where(id => GetCached(id) == null).ToList();
        if (missing.Count == 0)
        {
            returnAction(miniGameIds.Select(GetCached).ToList());
            return;
        }

        MiniGameProxy.GetMinigames(missing, LanguageId).ContinueWith(t =>
        {
            if (t.Status == TaskStatus.RanToCompletion && t.Result != null)
                ReadyForClient(t.Result);
            returnAction(miniGameIds.Select(GetCached).Where(x => x != null).ToList());
        });
    }

    /// <summary>
    /// Calls back with the game's questions, each carrying the larger of the server's and this
    /// device's use count; none when they could not be fetched (the caller sorts the list it gets).
    /// </summary>
    public void GetQuestionsForMinigame(MiniGame game, Action<List<QuestionBoolean>> returnAction)
    {
        MiniGameProxy.GetQuestionsForMinigame(game.Id).ContinueWith(t =>
        {
            List<QuestionBoolean> questions = (t.Status == TaskStatus.RanToCompletion ? t.Result : null) ?? new List<QuestionBoolean>();
            Dictionary<Guid, int> useCounts = LoadUseCounts(game);
            foreach (var question in questions)
            {
                if (useCounts.ContainsKey(question.Id))
                    question.UseCount = Math.Max(question.UseCount, useCounts[question.Id]);
            }
            returnAction(questions);
        });
    }

    /// <summary>
    /// Keeps the use counts of the game's questions on this device.
    /// </summary>
    public void SaveQuestionsForMiniGame(MiniGame game, List<QuestionBoolean> questions)
    {
        Dictionary<Guid, int> useCounts = LoadUseCounts(game);
        foreach (var question in questions)
            useCounts[question.Id] = question.UseCount;
        StorageManager.Save(UseCountKey(game), useCounts);
    }

    public void StartMinigameNew(MiniGame game)
    {
        GameObject controller = Instantiate(MiniGameControllerPrefab, transform);
        controller.GetComponent<MiniGameController>().StartGame(game);
    }

    /// <summary>
    /// A game's score is its points, up to the mini games' top score (where the results show all
    /// three stars).
    /// </summary>
    public float CalcScore(int points, MiniGameTypes gameType)
    {
        return Mathf.Min(points, GameConstants.MINIGAME_MAXSCORE);
    }

    private MiniGame GetCached(Guid miniGameId)
    {
        return _miniGames.Find(x => x.Id == miniGameId && x.DataExpirationDate > DateTime.Now);
    }

    /// <summary>
    /// Puts the games in the user's language and keeps them for a day.
    /// </summary>
    private List<MiniGame> ReadyForClient(List<MiniGame> games)
    {
        foreach (var game in games)
        {
            game.ReadyForClient(LanguageId);
            game.SetDataExpirationDate();
            _miniGames.RemoveAll(x => x.Id == game.Id);
            _miniGames.Add(game);
        }
        return games;
    }

    private string UseCountKey(MiniGame game)
    {
        return "minigame_question_usecounts_" + game.Id;
    }

    private Dictionary<Guid, int> LoadUseCounts(MiniGame game)
    {
        return StorageManager.Load<Dictionary<Guid, int>>(UseCountKey(game)) ?? new Dictionary<Guid, int>();
    }
}
