using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the news game's lives and the time until the next one comes back, and spends a life.
/// </summary>
public class NewsLifeComponent : MonoBehaviour
{
    public Text LivesText;
    public Text TimeText;

    public bool CanUseLife
    {
        get { return Singleton<NewsGameManager>.Instance.CanUseLife(); }
    }

    public void UseLife()
    {
        Singleton<NewsGameManager>.Instance.UseLife();
    }

    void Update()
    {
        LivesText.text = Singleton<NewsGameManager>.Instance.Lives.ToString();
        var untilNext = Singleton<NewsGameManager>.Instance.TimeUntilNextLife;
        TimeText.text = untilNext > System.TimeSpan.Zero ? string.Format("{0:00}:{1:00}", (int)untilNext.TotalMinutes, untilNext.Seconds) : string.Empty;
    }
}
