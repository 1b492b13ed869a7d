/*
 * Keeps a local list of mini-game highscores in step with a MiniGameHighscoreDataHandler and
 * answers score and ranking queries from that list. Awake registers the handler with the base
 * DataManager; each DataReady or DataUpdated replaces Highscores with the handler's data and
 * raises HighscoresUpdated. Lookups filter by mini-game, user and the CurrentWeek or LastWeek
 * flag. Writes go to the handler, and per-week fetches go to MiniGameHighScoreProxy.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Think.Data;
using Think.Data.Models;
using Think.Data.DataManipulators;

public class MiniGameHighscoreManager : DataManager<MiniGameHighscoreManager>
{
    public static event Action HighscoresUpdated;

    /// <summary>
    /// Reassigned to the handler's Data on each notification rather than merged with it.
    /// </summary>
    public List<MiniGameHighscore> Highscores = new List<MiniGameHighscore>();

    private MiniGameHighscoreDataHandler _highscoreHandler;
    
    private void Awake()
    {
        _highscoreHandler = new MiniGameHighscoreDataHandler();

        _dataHandlers.Add(_highscoreHandler);

        _highscoreHandler.DataReady += OnDataReadyOrUpdated;
        _highscoreHandler.DataUpdated += OnDataReadyOrUpdated;

        base.Awake();
    }

    private void OnDataReadyOrUpdated()
    {
        Highscores = _highscoreHandler.Data;
        
        if (HighscoresUpdated != null)
            HighscoresUpdated();
    }
    
    public void ForceRefreshData()
    {
        _highscoreHandler.RefreshData();
    }

    private void TrySetHighscore(int score)
    {
    }

    public int GetHighscoreForMinigame(Guid minigameId)
    {
        return GetHighscoreForMinigame(minigameId, UserManager.MyUserId);
    }

    public int GetHighscoreForMinigame(Guid minigameId, Guid userId)
    {
        // Only the current week's entry counts; a user with no entry gets 0.
        var hs = Highscores.Find(x => x.MiniGameId == minigameId && x.UserId == userId && x.CurrentWeek);

        return hs == null ? 0 : hs.Score;
    }

    public MiniGameHighscore GetHighscoreObjectForMinigame(Guid minigameId, Guid userId, bool getThisWeek = true)
    {
        // With getThisWeek false, LastWeek entries are searched instead. Null is returned when
        // nothing matches.
        if (getThisWeek)
            return Highscores.Find(x => x.MiniGameId == minigameId && x.UserId == userId && x.CurrentWeek);
        else
            return Highscores.Find(x => x.MiniGameId == minigameId && x.UserId == userId && x.LastWeek);
    }

    public bool SetMyHighscoreForMinigame(Guid minigameId, int highscore)
    {
        // No comparison with an existing score is made here. The record is built from the current
        // user's profile, passed straight to AddOrUpdateHighScore, and the method returns true
        // regardless.
        MiniGameHighscore hs = new MiniGameHighscore()
        {
            MiniGameId = minigameId,
            UserId = UserManager.MyUserId,
            Score = highscore,
            FullName = UserManager.Instance.CurrentUser.FullName,
            ImageUrl = UserManager.Instance.CurrentUser.ImageUrl,
            UserName = UserManager.Instance.CurrentUser.DisplayName,
            IsVerified = UserManager.Instance.CurrentUser.Verified,
            MadeOn = DateTime.UtcNow
        };

        _highscoreHandler.AddOrUpdateHighScore(hs);

        return true;
    }

    public int GetCurrentRankingForMinigame(Guid minigameId)
    {
        return GetCurrentRankingForMinigame(minigameId, UserManager.MyUserId);
    }

    public int GetCurrentRankingForMinigame(Guid minigameId, Guid userId)
    {
        // Scores of zero or below are left out, and so are last week's.
        var tempHighscores = Highscores.FindAll(x => x.MiniGameId == minigameId && x.Score > 0 && x.CurrentWeek);

        // When no one has a positive score this week, every user ranks 1, including one who has no
        // score.
        if (tempHighscores.Count == 0)
            return 1;

        // Sorted descending, so the highest score gets rank 1; for scores 10, 30 and 50 the 50 is
        // rank 1. A user without a score gets -1.
        tempHighscores = tempHighscores.OrderByDescending(x => x.Score).ToList();
        
        var hs = tempHighscores.Find(x => x.UserId == userId);

        // OrderByDescending keeps the original order among ties, so tied scores get different
        // ranks: for 50, 30 and 30 the ranks are 1, 2 and 3.
        return hs == null ? -1 : tempHighscores.IndexOf(hs) + 1;
    }

    public void GetHighscoresForMinigame(Guid miniGameId, Action onCompleted)
    {
        _highscoreHandler.GetHighscoresForMinigame(miniGameId, onCompleted);
    }

    public void GetHighscoresForMiniGameForWeek(Guid miniGameId, int week, Action<List<MiniGameHighscore>> returnAction)
    {
        var ret = new List<MiniGameHighscore>();
        
        // returnAction runs inside the task continuation and only when the result is not null; a
        // null result means it is never called.
        MiniGameHighScoreProxy.GetHighscoresFromWeek(miniGameId, week).ContinueWith(t =>
        {
            if (t.Result != null)
            {
                ret = t.Result;
                returnAction(ret);
            }
        });
    }
}
