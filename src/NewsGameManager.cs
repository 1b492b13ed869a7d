using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

/// <summary>
/// The news wheel game's progress for the current user (level, correct answers toward the next
/// level question, level questions in the wheel, the spinner's heart), kept at the server; the
/// friends' answers to the wheel's items; and the lives that spins cost, which come back one by one
/// over time up to a maximum (GameConstants).
/// </summary>
public class NewsGameManager : Singleton<NewsGameManager>
{
    private const string LIVES_KEY = "news_game_lives";
    private const string NEXT_LIFE_KEY = "news_game_next_life";

    public NewsGameUserObject UserData;

    public List<NewsItemFriendAnswer> FriendAnswers = new List<NewsItemFriendAnswer>();

    private int _lives;
    private DateTime _nextLifeAt;

    protected override void Awake()
    {
        base.Awake();
        _lives = StorageManager.Load<int?>(LIVES_KEY) ?? GameConstants.NEWS_GAME_MAX_LIVES;
        _nextLifeAt = StorageManager.Load<DateTime>(NEXT_LIFE_KEY);
    }

    public int Lives
    {
        get
        {
            UpdateLives();
            return _lives;
        }
    }

    /// <summary>
    /// Zero when the lives are full.
    /// </summary>
    public TimeSpan TimeUntilNextLife
    {
        get
        {
            UpdateLives();
            return _lives >= GameConstants.NEWS_GAME_MAX_LIVES ? TimeSpan.Zero : _nextLifeAt - DateTime.UtcNow;
        }
    }

    public bool CanUseLife()
    {
        return Lives > 0;
    }

    /// <summary>
    /// Spends a life; when the lives were full, the time to the next one starts now.
    /// </summary>
    public void UseLife()
    {
        UpdateLives();
        if (_lives >= GameConstants.NEWS_GAME_MAX_LIVES)
            _nextLifeAt = DateTime.UtcNow.AddMinutes(GameConstants.NEWS_GAME_MINUTES_BETWEEN_LIVES);
        _lives--;
        SaveLives();
    }

    private void UpdateLives()
    {
        bool changed = false;
        while (_lives < GameConstants.NEWS_GAME_MAX_LIVES && DateTime.UtcNow >= _nextLifeAt)
        {
            _lives++;
            _nextLifeAt = _nextLifeAt.AddMinutes(GameConstants.NEWS_GAME_MINUTES_BETWEEN_LIVES);
            changed = true;
        }
        if (changed)
            SaveLives();
    }

    private void SaveLives()
    {
        StorageManager.Save<int?>(LIVES_KEY, _lives);
        StorageManager.Save(NEXT_LIFE_KEY, _nextLifeAt);
    }

    /// <summary>
    /// Fetches the user's news game progress from the server.
    /// </summary>
    public void RefreshData(Action<bool> onDone = null)
    {
        NewsGameProxy.GetUserData().ContinueWith(t =>
        {
            bool success = t.Status == TaskStatus.RanToCompletion && t.Result != null;
            if (success)
                UserData = t.Result;
            if (onDone != null)
                onDone(success);
        });
    }

    /// <summary>
    /// Fetches the first friend's answer to the news item, when a friend has answered it.
    /// </summary>
    public void GetNewsItemFriendAnswer(Guid newsItemId)
    {
        NewsItemFriendAnswerProxy.GetFriendAnswer(newsItemId).ContinueWith(t =>
        {
            if (t.Status == TaskStatus.RanToCompletion && t.Result != null)
            {
                FriendAnswers.RemoveAll(x => x.NewsItemId == newsItemId);
                FriendAnswers.Add(t.Result);
            }
        });
    }

    /// <summary>
    /// A spin puts a heart in the spinner; it stays there, letting the next spins go without a
    /// life, until a question is answered wrong.
    /// </summary>
    public void UseHeartToStartSpinner()
    {
        UserData.HasActiveHeart = true;
        SaveUserData();
    }

    public void UseHeartInSpinner()
    {
        UserData.HasActiveHeart = false;
        SaveUserData();
    }

    public void SetNumberOfCorrectAnswers(int count)
    {
        UserData.CurrentCorrectAnswerCount = count;
        SaveUserData();
    }

    public void AddNumberOfLevelItemsInWheel()
    {
        UserData.NumberOfLevelItemsInWheel++;
        SaveUserData();
    }

    public void RemoveNumberOfLevelItemsInWheel()
    {
        UserData.NumberOfLevelItemsInWheel--;
        SaveUserData();
    }

    public void GainLevel()
    {
        UserData.Level++;
        SaveUserData();
    }

    private void SaveUserData()
    {
        NewsGameProxy.UpdateUserDataToServer(UserData);
    }
}
