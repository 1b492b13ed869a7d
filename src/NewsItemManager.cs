using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Think.Data.Models;

/// <summary>
/// Keeps the news items and the current user's answers to them, fetching only what is new since
/// the last fetch, and tells whether news newer than the last visit to the news tab is there (the
/// footer's news dot).
/// </summary>
public class NewsItemManager : Singleton<NewsItemManager>
{
    private const string ITEMS_KEY = "saved_news_items";
    private const string ANSWERS_KEY = "saved_news_item_answers";
    private const string LAST_FETCHED_KEY = "news_items_last_fetched";
    private const string LAST_SEEN_KEY = "news_items_last_seen";

    public static event Action<bool> OnHasNewNewsChanged;

    public List<NewsItem> NewsItems = new List<NewsItem>();
    public List<NewsItemAnswer> NewsItemAnswers = new List<NewsItemAnswer>();

    protected override void Awake()
    {
        base.Awake();
        NewsItems = StorageManager.Load<List<NewsItem>>(ITEMS_KEY) ?? new List<NewsItem>();
        NewsItemAnswers = StorageManager.Load<List<NewsItemAnswer>>(ANSWERS_KEY) ?? new List<NewsItemAnswer>();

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
        DateTime? lastFetched = StorageManager.Load<DateTime?>(LAST_FETCHED_KEY);
        DateTime fetchStart = DateTime.UtcNow;
        var items = NewsItemProxy.GetNewsItems(lastFetched);
        var answers = NewsItemProxy.GetNewsItemAnswers(lastFetched);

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
                StorageManager.Save(ITEMS_KEY, NewsItems);
                StorageManager.Save(ANSWERS_KEY, NewsItemAnswers);
                StorageManager.Save<DateTime?>(LAST_FETCHED_KEY, fetchStart);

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
        StorageManager.Save(ANSWERS_KEY, NewsItemAnswers);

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
        if (OnHasNewNewsChanged != null)
            OnHasNewNewsChanged(hasNewNews);
    }
}
