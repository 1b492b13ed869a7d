/*
 * Wraps category requests to the server. Every method appends an action name to the shared
 * "categories/" prefix and passes it, with alternating parameter-name and value arguments, to
 * Invoke on the WWWFactory singleton, returning that task unchanged. GetData and GetDataUpdates
 * satisfy IProxy<List<Category>>, while the static methods serve one-off queries. No state is kept
 * besides the prefix.
 */
using System;
using System.Collections.Generic;
using Think.Data.Exceptions;
using Think.Data.Models;
using P31RestKit;
using System.Threading.Tasks;

public class CategoryProxy : IProxy<List<Category>>
{
    /// <summary>
    /// Prefix for every action path in this class; for example "categories/" + "GetCategory" gives
    /// "categories/GetCategory".
    /// </summary>
    private static string CONTROLLER = "categories/";

    public static Task<IEnumerable<Category>> GetCategoriesForLanguages(List<Guid> languageIds)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Category>>(CONTROLLER + "GetCategoriesForLanguages", "languageIds", languageIds);
    }

    public static Task<Category> GetCategory(Guid id, Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Category>(CONTROLLER + "GetCategory", "id", id, "languageId", languageId);
    }

    public static Task<IEnumerable<Category>> GetCategoriesForIdOnly(Guid categoryId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Category>>(CONTROLLER + "GetCategoriesForIdOnly", "categoryId", categoryId);
    }

    public Task<List<Category>> GetData(Guid? associatedId)
    {
        // associatedId is not used; languageId is always sent as Guid.Empty rather than taken from
        // the caller.
        return Singleton<WWWFactory>.Instance.Invoke<List<Category>>(CONTROLLER + "GetCategories", "languageId", Guid.Empty);
    }

    public Task<List<Category>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Category>>(CONTROLLER + "GetCategoryUpdates", "version", lastUpdated);
    }

    public static Task<List<Category>> SearchCategories(string searchQuerry, List<Guid> questionLanguages)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Category>>(CONTROLLER + "SearchCategories", "searchQuerry", searchQuerry, "questionLanguages", questionLanguages);
    }

    public static Task<List<Category>> GetCategoryList(string listName, Guid languageId)
    {
        // Writes the requested list name to the warning log before the request is made.
        DebugManager.LogWarning("Getting list: " + listName);
        return Singleton<WWWFactory>.Instance.Invoke<List<Category>>(CONTROLLER + "GetCategoryList", "listName", listName, "languageId", languageId);
    }

    public static Task<List<Category>> GetSimilarCategories(Guid targetId, Guid languageId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Category>>(CONTROLLER + "GetSimilarCategories", "targetId", targetId, "languageId", languageId);
    }
}
