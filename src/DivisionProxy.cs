/*
 * Requests divisions under the "division/" prefix, each call forwarded to Invoke on the WWWFactory
 * singleton.
 */
using System;
using System.Collections.Generic;
using Think.Data.Models;
using P31RestKit;
using System.Threading.Tasks;

public class DivisionProxy : IProxy<List<Division>>
{
    private static string CONTROLLER = "division/";

    public static Task<IEnumerable<Division>> GetDivisions()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<Division>>(CONTROLLER + "GetDivisions");
    }

    public Task<List<Division>> GetData(Guid? associatedId)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Division>>(CONTROLLER + "GetDivisions");
    }

    /// <summary>
    /// lastUpdated is not sent; this calls the same GetDivisions action as a full load, so callers
    /// get the complete list.
    /// </summary>
    public Task<List<Division>> GetDataUpdates(VersionObject lastUpdated)
    {
        return Singleton<WWWFactory>.Instance.Invoke<List<Division>>(CONTROLLER + "GetDivisions");
    }
}
