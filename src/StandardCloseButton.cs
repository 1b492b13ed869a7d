/*
 * Close button tinted with the game's header font colour. A click exits the mini game through the
 * context, not the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class StandardCloseButton : MonoBehaviour, IMiniGameUIComponent {
    public Image CloseImage;
    public SVGImporter.SVGImage CloseImageSVG;

    MiniGameContext _context;

    public RectTransform MainTransform {
        get {
            return transform as RectTransform;
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Initialize(Think.Data.Models.MiniGame game, MiniGameContext context) {
        _context = context;
        // The plain Image wins when both are set. The SVG image must be assigned when it is
        // absent.
        if (CloseImage != null) {
            CloseImage.color = ColorManager.ParseHex(game.HeaderFontColor);
        } else {
            CloseImageSVG.color = ColorManager.ParseHex(game.HeaderFontColor);
        }
        
    }

    /// <summary>
    /// Nothing to reset; visibility is left unchanged.
    /// </summary>
    public void ResetAll() {}

    public void Show() {
        gameObject.SetActive(true);
    }

    public void CloseClick() {
        _context.ExitMiniGame();
    }
}
