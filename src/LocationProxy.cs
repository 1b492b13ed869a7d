/*
 * Looks up a Location through "location/" actions on the WWWFactory singleton, either with no
 * argument or for a given IP string sent as "ip"; the two overloads call different actions.
 */
using P31RestKit;
using Think.Data.Models;
using System.Threading.Tasks;

public class LocationProxy
{
    private static string CONTROLLER = "location/";

    public LocationProxy()
    {

    }

    public static Task<Location> GetLocation()
    {
        return Singleton<WWWFactory>.Instance.Invoke<Location>(CONTROLLER + "GetLocation");
    }

    public static Task<Location> GetLocation(string ip)
    {
        return Singleton<WWWFactory>.Instance.Invoke<Location>(CONTROLLER + "GetLocationWithIp", "ip", ip);
    }
}
