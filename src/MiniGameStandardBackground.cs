using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mini game's background: the game's background image under an overlay in the game's
/// background colour.
/// </summary>
public class MiniGameStandardBackground : MonoBehaviour, IMiniGameUIComponent, IMiniGameBackground
{
    public RawImage Background;
    public Image Overlay;

    public RectTransform MainTransform
    {
        get { return transform as RectTransform; }
    }

    public void Initialize(MiniGame game, MiniGameContext context)
    {
        Overlay.color = ColorManager.ParseHex(game.BackgroundColor);
        Singleton<ImageManager>.Instance.GetImageStaqndard(game.BackGroundImageURLFull, Background, (success) =>
        {
            Background.gameObject.SetActive(success);
        });
    }

    public void ResetAll()
    {
        Background.texture = null;
    }
}
