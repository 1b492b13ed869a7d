using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Holds today's news lines from the server for the news list.
/// </summary>
public class NewsManager : DataManager<NewsManager>
{
    private DelegatedDataHandlerList<string> _newsHandler;

    public List<string> News
    {
        get { return _newsHandler.Data; }
    }

    protected override void Awake()
    {
        // No comparer: each fetch replaces the lines.
        _newsHandler = new DelegatedDataHandlerList<string>("news", () => NewsProxy.GetSomeNews().ContinueWith(t => t.Result.ToList()), null, DataRefreshTimes.BASE);
        _dataHandlers.Add(_newsHandler);

        base.Awake();
    }
}
