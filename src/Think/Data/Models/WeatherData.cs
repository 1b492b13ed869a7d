namespace Think.Data.Models
{
    /// <summary>
    /// The current weather at a position (WeatherProxy.GetCurrentWeather).
    /// </summary>
    public class WeatherData
    {
        public WeatherData()
        {
        }
    }
}
