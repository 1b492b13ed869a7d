/*
 * Retrieves a sequence of strings from the "news/GetSomeNews" route on the WWWFactory singleton
 * and sends no parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

public class NewsProxy
{
    private static string CONTROLLER = "news/";

    public static Task<IEnumerable<string>> GetSomeNews()
    {
        return Singleton<WWWFactory>.Instance.Invoke<IEnumerable<string>>(CONTROLLER + "GetSomeNews");
    }
}
