/*
 * Requests countries under the "countries/" prefix, each call forwarded to Invoke on the
 * WWWFactory singleton with name/value argument pairs. The static methods return IEnumerable
 * results, while the IProxy members call the same two actions but ask for List<Country>.
 */
using System;
using Think.Data.Models;
using P31RestKit;
using System.Threading.Tasks;
using System.Collections.Generic;

public class CountryProxy : IProxy<List<Country>>
{
    private static string CONTROLLER = "countries/";

    public static Task<IEnumerable<Country>> GetCountries()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Country>>(CONTROLLER + "GetCountries");
    }

    public static Task<Country> GetCountry(Guid id)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Country>(CONTROLLER + "GetCountry", "id", id);
    }

    public static Task<IEnumerable<Country>> GetCountryUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Country>>(CONTROLLER + "GetCountryUpdates", "lastUpdated", lastUpdated);
    }

    /// <summary>
    /// associatedId is ignored; every call fetches the full country set.
    /// </summary>
    public Task<List<Country>> GetData(Guid? associatedId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Country>>(CONTROLLER + "GetCountries");
    }

    public Task<List<Country>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Country>>(CONTROLLER + "GetCountryUpdates", "lastUpdated", lastUpdated);
    }
}
