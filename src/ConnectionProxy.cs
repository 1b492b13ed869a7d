/*
 * Sends the "connections/Ping" action through the WWWFactory singleton and returns its string
 * result as a task.
 */
using P31RestKit;
using Think.Data.Models;
using System.Threading.Tasks;

public class ConnectionProxy
{
    private static string CONTROLLER = "connections/";

    public static Task<string> Ping()
    {
        return Singleton<WWWFactory>.Instance.Invoke<string>(CONTROLLER + "Ping");
    }
}
