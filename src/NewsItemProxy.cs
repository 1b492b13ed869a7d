/*
 * Static wrappers over the WWWFactory singleton for news items and the answers to them, all on
 * routes under "newsItems/". The two getters take an optional last-fetch time for incremental
 * reads, while the delete and update calls return a bool task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Think.Data.Models;

public class NewsItemProxy
{
    private static string CONTROLLER = "newsItems/";

    /// <summary>
    /// A null lastFetched becomes DateTime.MinValue, so a first fetch with no stored time sends the
    /// earliest representable date; a set value is sent unchanged.
    /// </summary>
    public static Task<IEnumerable<NewsItem>> GetNewsItems(DateTime? lastFetched)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<NewsItem>>(CONTROLLER + "GetNewsItems",
                "lastFetched",lastFetched.HasValue ? lastFetched.Value : DateTime.MinValue);
    }

    /// <summary>
    /// Uses the same null-to-MinValue rule as GetNewsItems.
    /// </summary>
    public static Task<IEnumerable<NewsItemAnswer>> GetNewsItemAnswers(DateTime? lastFetched)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<NewsItemAnswer>>(CONTROLLER + "GetNewsItemAnswers",
                "lastFetched",lastFetched.HasValue ? lastFetched.Value : DateTime.MinValue);
    }

    public static Task<bool> DeleteNewsItemAnswersForUser()
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "DeleteNewsItemAnswersForUser");
    }

    public static Task<bool> UpdateNewsItemAnswer(NewsItemAnswer answer)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "UpdateNewsItemAnswer",
                                                                   "answer", answer);
    }
}
