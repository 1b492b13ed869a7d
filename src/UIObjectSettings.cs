/*
 * Gives a UI object's own non-text graphics and all its child texts a palette colour. SetColor
 * stops any running fade before it starts new ones, so the last call wins; the colour is set at
 * once when fadeTime is 0 or the object is inactive.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colours a UI object from the palette: SetColor its own graphics (fading over fadeTime),
/// SetFontColor the texts in it. An alpha below 0 keeps the palette colour's alpha.
/// </summary>
public class UIObjectSettings : MonoBehaviour
{
    public void SetColor(ThinkColorType type, float alpha = -1f, float fadeTime = 0.25f)
    {
        Color color = PaletteColor(type, alpha);
        // Without this, a fade from an earlier call would keep overwriting the new colour.
        StopAllCoroutines();
        foreach (var graphic in GetComponents<Graphic>())
        {
            if (graphic is Text)
                continue;
            // Unity cannot start a coroutine on an inactive object, so the colour is set directly.
            if (fadeTime > 0f && gameObject.activeInHierarchy)
                StartCoroutine(Fade(graphic, color, fadeTime));
            else
                graphic.color = color;
        }
    }

    public void SetFontColor(ThinkColorType type, float alpha = -1f)
    {
        Color color = PaletteColor(type, alpha);
        // Passing true includes inactive texts, so hidden ones already hold the colour when shown.
        foreach (var text in GetComponentsInChildren<Text>(true))
        {
            text.color = color;
        }
    }

    private Color PaletteColor(ThinkColorType type, float alpha)
    {
        Color color = Singleton<ColorManager>.Instance.GetColor(type);
        if (alpha >= 0f)
            color.a = alpha;
        return color;
    }

    private IEnumerator Fade(Graphic graphic, Color to, float fadeTime)
    {
        Color from = graphic.color;
        for (float timer = 0f; timer < fadeTime; timer += Time.deltaTime)
        {
            graphic.color = Color.Lerp(from, to, timer / fadeTime);
            yield return null;
        }
        // The loop stops with timer/fadeTime below 1, so this sets the exact target colour.
        graphic.color = to;
    }
}
