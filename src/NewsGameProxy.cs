/*
 * Reads and writes the news-game user object through the WWWFactory singleton on routes under
 * "newsgame/". The update sends the object under the name "data" and yields a bool.
 */
using Think.Data.Models;
using System.Threading.Tasks;
public class NewsGameProxy
{
    private static string CONTROLLER = "newsgame/";

    public static Task<NewsGameUserObject> GetUserData()
    {
        return Singleton<WWWFactory>.Instance.Invoke<NewsGameUserObject>(CONTROLLER + "GetNewsGameUserObject");

    }

    public static Task<bool> UpdateUserDataToServer(NewsGameUserObject data)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "UpdateUserData", "data", data);
    }
}
