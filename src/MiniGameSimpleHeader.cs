using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mini game header that only shows a title text in the game's header font colour.
/// </summary>
public class MiniGameSimpleHeader : MonoBehaviour, IMiniGameUIComponent, IMiniGameHeader
{
    public Text HeaderText;

    public RectTransform MainTransform
    {
        get { return transform as RectTransform; }
    }

    public void Initialize(MiniGame game, MiniGameContext context)
    {
        HeaderText.text = game.Title.ToUpper();
        HeaderText.color = ColorManager.ParseHex(game.HeaderFontColor);
    }

    public void ResetAll()
    {
    }
}
