/*
 * Asks the server's tags/ controller for tag strings matching a name and returns the request's
 * task for the caller to await.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

public class TagProxy
{
    private static string CONTROLLER = "tags/";

    public static Task<IEnumerable<string>> GetTags(string name)
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<string>>(CONTROLLER + "GetTags", new object[] { "name", name });
    }
}
