/*
 * Requests the current weather for a latitude and longitude from the server's weather/ controller,
 * passing both doubles as given.
 */
using System.Threading.Tasks;
using Think.Data.Models;

public class WeatherProxy
{
    private static string CONTROLLER = "weather/";

    public static Task<WeatherData> GetCurrentWeather(double lat, double lon)
    {
        return Singleton<WWWFactory>.Instance.Invoke<WeatherData>(CONTROLLER + "GetCurrentWeather", new object[] { "lat", lat, "lon", lon });
    }
}
