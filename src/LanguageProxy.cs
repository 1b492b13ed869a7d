/*
 * Requests language data under the "languages/" prefix through the WWWFactory singleton; the
 * IProxy members load the aggregated language set and its updates.
 */
using System;
using System.Collections.Generic;
using Think.Data.Models;
using P31RestKit;
using System.Threading.Tasks;

public class LanguageProxy : IProxy<List<Language>>
{
    private static string CONTROLLER = "languages/";

    public Task<List<Language>> GetData(Guid? associatedId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Language>>(CONTROLLER + "GetAllLanguagesAggregated");
    }

    public Task<List<Language>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Language>>(CONTROLLER + "GetAllLanguagesAggregatedUpdates", "lastUpdated", lastUpdated);
    }

    public static Task<KeyValuePair<string, string>> RequestMissingStringOnClient(string key, Guid languageId, string navigationState)
    {
        // Uses InvokeWithoutRetry rather than Invoke, sends key, languageId and navigationState,
        // and returns the key with its string as a pair.
        return Singleton<WWWFactory>.Instance.InvokeWithoutRetry<KeyValuePair<string, string>>(CONTROLLER + "RequestMissingStringOnClient", "key", key, "languageId", languageId, "navigationState", navigationState);
    }
}
