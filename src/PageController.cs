using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;

/// <summary>
/// Opens pages over the current view, one on top at a time, and keeps the opened ones so that
/// Back shows the previous page again (its Show called with wasBack true).
/// </summary>
public class PageController : Singleton<PageController>
{
    public static event Action OnCloseAllPages;
    public static event Action OnPageShow;
    public static event Action OnPageIsShown;
    public static event Action OnPageHide;

    /// <summary>
    /// Every page of the scene; each Show…Page method opens the page of its class.
    /// </summary>
    public List<Page> pages = new List<Page>();

    public Page currentPage { get; private set; }

    // Each opened page with the call that shows it, the top page last.
    private readonly List<KeyValuePair<Page, Action<bool>>> _history = new List<KeyValuePair<Page, Action<bool>>>();

    public void ShowCategoryPage(Category category, bool wasBack)
    {
        var page = GetPage<CategoryPage>();
        Open(page, back => page.Show(category), wasBack);
    }

    public void ShowProfilePage(Friend friend, bool wasBack = false)
    {
        var page = GetPage<UserPage>();
        Open(page, back => page.Show(friend), wasBack);
    }

    /// <summary>
    /// The user page has one layout, so the entry (Last is the only one the game names) changes
    /// nothing.
    /// </summary>
    public void ShowUserPage(User user, UserPage.UserPageEntry entry)
    {
        var page = GetPage<UserPage>();
        Open(page, back => page.Show(user), false);
    }

    public void ShowMiniGameEntryPage(Guid minigameId, bool showHighscores)
    {
        var page = GetPage<MiniGameEntryPageNew>();
        Open(page, back => page.Show(minigameId, showHighscores, back), false);
    }

    public void ShowPostMatchPage(MatchResult matchResult, bool animate, bool wasBack)
    {
        var page = GetPage<PostMatchPAgeManager>();
        Open(page, back => page.Show(matchResult, animate, wasBack || back), wasBack);
    }

    public void ShowMatchesPlayedPage(bool wasBack)
    {
        var page = GetPage<MatchesPlayedPage>();
        Open(page, back => page.Show(), wasBack);
    }

    public void ShowMatchReviewPage(MatchResult matchResult)
    {
        var page = GetPage<MatchReviewPage>();
        Open(page, back => page.Show(matchResult), false);
    }

    public void ShowCustomizationPage(bool wasBack)
    {
        var page = GetPage<PlayerCustomizationPage>();
        Open(page, back => page.Show(), wasBack);
    }

    public void ShowKitsCustomizePage(bool wasBack)
    {
        var page = GetPage<KitsCustomizationPage>();
        Open(page, back => page.Show(), wasBack);
    }

    public void ShowTopicPage(Guid topicId, bool wasBack)
    {
        var page = GetPage<TopicPage>();
        Open(page, back => page.Show(topicId, back), wasBack);
    }

    public void ShowPickTopicsPage(bool isOnboarding, bool wasBack)
    {
        var page = GetPage<PickTopicsPage>();
        Open(page, back => page.Show(isOnboarding, back), wasBack);
    }

    public void ShowChallengeFriendPage(Friend friend, bool wasBack)
    {
        var page = GetPage<ChallengeFriendPage>();
        Open(page, back => page.Show(friend), wasBack);
    }

    public void ShowDivisionPage(bool wasBack)
    {
        var page = GetPage<DivisionPage>();
        Open(page, back => page.Show(), wasBack);
    }

    /// <summary>
    /// Hides the top page and shows the one below it again; with none below, all pages close.
    /// </summary>
    public void BackFromCurrentPage()
    {
        if (_history.Count < 2)
        {
            CloseAllPages();
            return;
        }

        _history.RemoveAt(_history.Count - 1);
        currentPage.HidePage();

        var previous = _history[_history.Count - 1];
        currentPage = previous.Key;
        if (OnPageHide != null)
            OnPageHide();

        Open(previous.Key, previous.Value, true);
    }

    /// <summary>
    /// Closes the open pages; with none open nothing happens and no event is raised.
    /// </summary>
    public void CloseAllPages()
    {
        if (currentPage == null)
            return;

        currentPage.HidePage();
        currentPage = null;
        _history.Clear();

        if (OnCloseAllPages != null)
            OnCloseAllPages();
    }

    private T GetPage<T>() where T : Page
    {
        return pages.OfType<T>().First();
    }

    private void Open(Page page, Action<bool> show, bool wasBack)
    {
        if (currentPage != null && currentPage != page)
            currentPage.HidePage();

        if (!wasBack)
            _history.Add(new KeyValuePair<Page, Action<bool>>(page, show));

        currentPage = page;
        page.gameObject.SetActive(true);
        if (OnPageShow != null)
            OnPageShow();

        show(wasBack);

        if (OnPageIsShown != null)
            OnPageIsShown();
    }
}
