/// <summary>
/// Holds the types of the news page's parts (its UI and its tab states) that the news lists name.
/// </summary>
public class NewsPageController
{
    public class NewsPageUI { }
    public enum NewsTabState { }
}
