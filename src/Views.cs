/// <summary>
/// The screens NavigationManager shows, one at a time. The home view is the profile scroller that
/// the footer's home tab opens, so Home names the same view.
/// </summary>
public enum Views
{
    About,
    Login,
    Loading,
    Preview,
    Match,
    ScrollerProfile,
    Home = ScrollerProfile,
    ScrollerQuiz,
    ScrollerSearch,
    ScrollerNews,
    ScrollerMiniGames,
    ScrollerOnlineGame,
    ScrollerNotifications
}
