/*
 * Loads advertisements from the server and submits ad interaction counts. The static calls and the
 * IProxy instance methods hit the same GetAllAdvertisements and GetAdvertisementUpdates actions.
 * Both attach the current app version from AppStateManager, and they differ only in result type,
 * IEnumerable against List.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class ThinkAdvertisementProxy : IProxy<List<ThinkAdvertisement>>
{
	private static string CONTROLLER = "thinkadvertisement/";

    public static Task<IEnumerable<ThinkAdvertisement>> GetAllAdvertisements()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<ThinkAdvertisement>>(CONTROLLER + "GetAllAdvertisements", new object[] { "appVersion", Singleton<AppStateManager>.Instance.CurrentAppVersion });
    }

    public static Task<IEnumerable<ThinkAdvertisement>> GetAdvertisementUpdates(VersionObject lastversion)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<ThinkAdvertisement>>(CONTROLLER + "GetAdvertisementUpdates",new object[]{"lastVersion", lastversion, "appVersion", Singleton<AppStateManager>.Instance.CurrentAppVersion});
    }

    /// <summary>
    /// Each count defaults to zero, so a call with only viewsAddition: 1 sends 1 for views and 0
    /// for the other three counts. All five named values are sent on every call.
    /// </summary>
    public static Task<bool> SubmitAdvertisementRecord_WithEasterEggFive(Guid adId, int viewsAddition = 0, int airshipClickAddition = 0, int linkClickAddition = 0,int airshipEasterEggFive = 0)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "SubmitAdvertisementRecord_WithEasterEggFive", new object[] { "adId", adId, "viewsAddition", viewsAddition, "airshipClickAddition", airshipClickAddition, "linkClickAddition", linkClickAddition, "airshipEasterEggFive", airshipEasterEggFive });
    }

    /// <summary>
    /// associatedId is not used, so this request is identical to GetAllAdvertisements.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.List<Think.Data.Models.ThinkAdvertisement>> GetData(Nullable<Guid> associatedId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<ThinkAdvertisement>>(CONTROLLER + "GetAllAdvertisements", new object[] { "appVersion", Singleton<AppStateManager>.Instance.CurrentAppVersion });
    }

    public System.Threading.Tasks.Task<System.Collections.Generic.List<Think.Data.Models.ThinkAdvertisement>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<ThinkAdvertisement>>(CONTROLLER + "GetAdvertisementUpdates", new object[] { "lastVersion", lastUpdated, "appVersion", Singleton<AppStateManager>.Instance.CurrentAppVersion });
    }
}
