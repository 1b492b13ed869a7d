using System.Collections.Generic;
using Think.Data.Models;

/// <summary>
/// Holds the app's current news items from the server, in every language; the home feed picks the
/// newest one in the user's language.
/// </summary>
public class AppNewsManager : DataManager<AppNewsManager>
{
    private DelegatedDataHandlerList<AppNewsItem> _newsHandler;

    public List<AppNewsItem> CurrentNews
    {
        get { return _newsHandler.Data; }
    }

    protected override void Awake()
    {
        // No comparer: each fetch replaces the items, so withdrawn news goes too.
        _newsHandler = new DelegatedDataHandlerList<AppNewsItem>("app_news", () => Singleton<WWWFactory>.Instance.Invoke<List<AppNewsItem>>("appNews/GetCurrentNews"), null, DataRefreshTimes.BASE);
        _dataHandlers.Add(_newsHandler);

        base.Awake();
    }
}
