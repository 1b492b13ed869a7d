using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;

/// <summary>
/// Holds the quiz categories and the server's list of quizzes suggested to the user; finds a
/// category by id and searches the server's categories.
/// </summary>
public class CategoryManager : DataManager<CategoryManager>
{
    private CategoryDataHandler _categoryHandler;
    private DelegatedDataHandlerList<Category> _suggestionsHandler;

    /// <summary>
    /// The unexpired quizzes in the user's question languages, in their order.
    /// </summary>
    public List<Category> OnlineQuizzesList
    {
        get
        {
            var languages = Singleton<UserManager>.Instance.CurrentUser.QuestionLanguagesAsGuids;
            return _categoryHandler.Data.Where(x => !x.IsExpired() && languages.Contains(x.LanguageId)).OrderBy(x => x.Order).ToList();
        }
    }

    public List<Category> UserSuggestionsList
    {
        get { return _suggestionsHandler.Data; }
    }

    protected override void Awake()
    {
        _categoryHandler = new CategoryDataHandler("categories", typeof(Category).Name, new CategoryProxy(), (a, b) => a.Id == b.Id, DataRefreshTimes.BASE);
        // No comparer: each fetch replaces the list.
        _suggestionsHandler = new DelegatedDataHandlerList<Category>("category_list_UserSuggestions", () => CategoryProxy.GetCategoryList("UserSuggestions", Singleton<LanguageManager>.Instance.CurrentUILanguage.Id), null, DataRefreshTimes.BASE);

        _dataHandlers.Add(_categoryHandler);
        _dataHandlers.Add(_suggestionsHandler);

        base.Awake();
    }

    /// <summary>
    /// The held category when it is complete, otherwise fetched from the server; null when that
    /// fails.
    /// </summary>
    public void GetCategoryNew(Guid categoryId, Guid languageId, Action<Category> done)
    {
        var category = _categoryHandler.Data.Find(x => x.Id == categoryId && !x.IsShell);
        if (category != null)
            done(category);
        else
            _categoryHandler.GetCategory(categoryId, languageId, done);
    }

    public void SearchCategories(string query, Action<List<Category>, string> done)
    {
        _categoryHandler.SearchCateghories(query, Singleton<UserManager>.Instance.CurrentUser.QuestionLanguagesAsGuids, done);
    }
}
