/*
 * Compares client data versions with the server. GetVersions sends the whole list to the
 * CheckVersions action in one request, and CheckVersion sends a single VersionObject and gets one
 * back.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class VersionProxy
{
    private static string CONTROLLER = "version/";

    public static Task<IEnumerable<VersionObject>> GetVersions(List<VersionObject> clientVersions)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<VersionObject>>(CONTROLLER + "CheckVersions", new object[] { "clientVersions", clientVersions });
    }

    public static Task<VersionObject> CheckVersion(VersionObject clientVersion)
    {
        return Singleton<WWWFactory>.Instance.Invoke<VersionObject>(CONTROLLER + "CheckVersion", new object[] { "clientVersion", clientVersion});
    }
}
