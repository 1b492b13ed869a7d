using UnityEngine;

/// <summary>
/// Opens web links from the game in the device's browser.
/// </summary>
public class ThinkWebView : Singleton<ThinkWebView>
{
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }
}
