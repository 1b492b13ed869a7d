using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Keeps values on the device as JSON under a key (in PlayerPrefs).
/// </summary>
public static class StorageManager
{
    /// <summary>
    /// The stored value, or the type's default when nothing is stored under the key.
    /// </summary>
    public static T Load<T>(string key)
    {
        var json = PlayerPrefs.GetString(key, null);
        return json == null ? default(T) : JsonConvert.DeserializeObject<T>(json);
    }

    public static void Save<T>(string key, T value)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
    }

    public static void Delete(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }
}
