using UnityEngine;

/// <summary>
/// Shows a short feedback text during play, such as a streak multiplier.
/// </summary>
public interface IMiniGameFeedbackUI
{
    void GiveFeedback(string text, Color color, float duration);
}
