/// <summary>
/// Moves between the game's main places: from a match back to the scrollers, or to the search view
/// with a search already made.
/// </summary>
public class TransitionManager : Singleton<TransitionManager>
{
    public void GoMatchToScroller()
    {
        Singleton<NavigationManager>.Instance.ShowLastViewOfTypes(new Views[] { Views.ScrollerProfile, Views.ScrollerQuiz, Views.ScrollerSearch, Views.ScrollerNotifications, Views.ScrollerNews, Views.ScrollerMiniGames }, Views.ScrollerProfile);
    }

    public void GoForceSearch(string query, ScrollerViewSearch.SearchType type)
    {
        Singleton<NavigationManager>.Instance.ShowView(Views.ScrollerSearch);
        ((ScrollerViewSearch)Singleton<NavigationManager>.Instance.GetView(Views.ScrollerSearch)).ForceSearch(query, type);
    }
}
