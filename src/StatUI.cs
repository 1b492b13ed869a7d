using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the post-match statistics: the stat's title with the home and away values.
/// </summary>
public class StatUI : MonoBehaviour
{
    public Text Title;
    public Text HomeValue;
    public Text AwayValue;

    public void SetStatInt(string key, int home, int away)
    {
        Set(key, home.ToString(), away.ToString());
    }

    public void SetStatPercentage(string key, float home, float away)
    {
        Set(key, Mathf.RoundToInt(home) + "%", Mathf.RoundToInt(away) + "%");
    }

    /// <summary>
    /// float.MaxValue stands for a side that gave no answer and shows as a dash.
    /// </summary>
    public void SetStatSeconds(string key, float home, float away)
    {
        Set(key, Seconds(home), Seconds(away));
    }

    string Seconds(float seconds)
    {
        return seconds == float.MaxValue ? "-" : seconds.ToString("0.0") + "s";
    }

    void Set(string key, string home, string away)
    {
        Title.text = Singleton<LanguageManager>.Instance.GetString(key);
        HomeValue.text = home;
        AwayValue.text = away;
    }
}
