/*
 * Reads and saves VelravelUserData through the server's velravel/ controller. UpdateUserData sends
 * the whole object and yields the server's bool answer.
 */
using System.Threading.Tasks;
using Think.Data.Models;

internal class VelravelUserDataProxy
{
    private static string CONTROLLER = "velravel/";

    public static Task<VelravelUserData> GetUserData()
    {
        return Singleton<WWWFactory>.Instance.Invoke<VelravelUserData>(CONTROLLER + "GetUserData");
    }

    public static Task<bool> UpdateUserData(VelravelUserData userData)
    {
        return Singleton<WWWFactory>.Instance.Invoke<bool>(CONTROLLER + "UpdateUserData", new object[] { "userData", userData });
    }

   
}
