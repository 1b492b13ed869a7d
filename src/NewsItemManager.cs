using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

/// <summary>
/// Keeps the news items and the current user's answers to them, fetching only what is new since
/// the last fetch, and tells whether news newer than the last visit to the news tab is there (the
/// footer's news dot). The items are held for the session only: the wheel marks its level items on
/// them, which must not outlive the wheel.
/// </summary>
public class NewsItemManager : Singleton<NewsItemManager>
{
    private const string LAST_SEEN_KEY = "news_items_last_seen";

    public static bool HasNewNews;
    public static event Action<bool> OnHasNewNewsChanged;

    public List<NewsItem> NewsItems = new List<NewsItem>();
    public List<NewsItemAnswer> NewsItemAnswers = new List<NewsItemAnswer>();

    private DateTime? _lastFetched;

    protected override void Awake()
    {
        base.Awake();
        AppStateManager.ManagersHaveData += OnManagersHaveData;
        FooterElementNews.OnNewsTap += OnNewsTap;
    }

    void OnDestroy()
    {
        AppStateManager.ManagersHaveData -= OnManagersHaveData;
        FooterElementNews.OnNewsTap -= OnNewsTap;
    }

    private void OnManagersHaveData(bool hasData)
    {
        RefreshData();
    }

    /// <summary>
    /// Fetches the items and answers added since the last fetch and merges them by id.
    /// </summary>
    public void RefreshData(Action<bool> onDone = null)
    {
        DateTime fetchStart = DateTime.UtcNow;
        var items = NewsItemProxy.GetNewsItems(_lastFetched);
        var answers = NewsItemProxy.GetNewsItemAnswers(_lastFetched);

        Task.WhenAll(items, answers).ContinueWith(t =>
        {
            bool success = t.Status == TaskStatus.RanToCompletion && items.Result != null && answers.Result != null;
            if (success)
            {
                foreach (var item in items.Result)
                {
                    NewsItems.RemoveAll(x => x.Id == item.Id);
                    NewsItems.Add(item);
                }
                foreach (var answer in answers.Result)
                {
                    NewsItemAnswers.RemoveAll(x => x.NewsItemId == answer.NewsItemId);
                    NewsItemAnswers.Add(answer);
                }
                _lastFetched = fetchStart;

                DateTime lastSeen = StorageManager.Load<DateTime>(LAST_SEEN_KEY);
                SetHasNewNews(NewsItems.Exists(x => x.PublishedOn.ToUniversalTime() > lastSeen.ToUniversalTime()));
            }

            if (onDone != null)
                onDone(success);
        });
    }

    /// <summary>
    /// Records the user's answer to a news item, here and at the server.
    /// </summary>
    public void AnswerNewsItem(NewsItem item, bool wasCorrect)
    {
        var answer = new NewsItemAnswer() { NewsItemId = item.Id, Answered = true, WasCorrect = wasCorrect };
        NewsItemAnswers.RemoveAll(x => x.NewsItemId == item.Id);
        NewsItemAnswers.Add(answer);

        NewsItemProxy.UpdateNewsItemAnswer(answer);
    }

    /// <summary>
    /// Opening the news tab counts as having seen every item there is.
    /// </summary>
    private void OnNewsTap(bool dotWasShowing)
    {
        StorageManager.Save(LAST_SEEN_KEY, DateTime.UtcNow);
        SetHasNewNews(false);
    }

    private void SetHasNewNews(bool hasNewNews)
    {
        HasNewNews = hasNewNews;
        if (OnHasNewNewsChanged != null)
            OnHasNewNewsChanged(hasNewNews);
    }
}
