using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The precision meter of an aimed move: the bar sweeps up and down, faster the harder the move
/// (PlayerAttributeRules), and where it stands gives the precision, 0 to 5.
/// </summary>
public class PrecisionBarUI : MonoBehaviour
{
    public Image Fill;
    public Text ValueText;
    // Sweeps per second of a move of difficulty 1.
    public float Speed = 0.5f;

    bool _running;
    float _sweep;
    float _speed;

    public void StartSlider(Player from, Player target)
    {
        _speed = Speed * PlayerAttributeRules.DifficultyInt(from.Position, target != null ? target.Position : (Position?)null);
        _sweep = 0;
        _running = true;
        Show();
    }

    void Update()
    {
        if (_running)
        {
            _sweep += MatchTime.deltaTime * _speed;
            Show();
        }
    }

    /// <summary>
    /// The precision where the bar stands; stop holds the bar there.
    /// </summary>
    public float GetPrecisionValue(bool stop)
    {
        if (stop)
        {
            _running = false;
        }
        return (int)(Mathf.PingPong(_sweep, 1f) * 5.99f);
    }

    void Show()
    {
        Fill.fillAmount = Mathf.PingPong(_sweep, 1f);
        ValueText.text = GetPrecisionValue(false).ToString();
    }
}
