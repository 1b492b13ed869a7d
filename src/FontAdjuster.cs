using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shrinks its text's font until the text fits the width of its rectangle (down to MinFontSize).
/// </summary>
public class FontAdjuster : MonoBehaviour
{
    public int MinFontSize = 10;

    public void Adjust()
    {
        var text = GetComponent<Text>();
        float width = text.rectTransform.rect.width;
        while (text.fontSize > MinFontSize && text.preferredWidth > width)
        {
            text.fontSize--;
        }
    }
}
