using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The header's back button: shown while a page is open, a tap goes back one page. Pages may hide
/// it, recolour its icon or give it a background.
/// </summary>
public class BackButton : Singleton<BackButton>
{
    public Image Icon;
    public Image Background;
    public Color DefaultColor = Color.white;

    protected override void Awake()
    {
        base.Awake();
        PageController.OnPageShow += OnPageShow;
        PageController.OnCloseAllPages += HideBackButton;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        PageController.OnPageShow -= OnPageShow;
        PageController.OnCloseAllPages -= HideBackButton;
    }

    /// <summary>
    /// Each page starts with the plain button; the page's Show may then change it.
    /// </summary>
    void OnPageShow()
    {
        gameObject.SetActive(true);
        Icon.color = DefaultColor;
        Background.gameObject.SetActive(false);
    }

    public void OnClick()
    {
        Singleton<PageController>.Instance.BackFromCurrentPage();
    }

    public void HideBackButton()
    {
        gameObject.SetActive(false);
    }

    public void OverrideBackButtonColor(Color color)
    {
        Icon.color = color;
    }

    public void ShowBackButtonBackground(Color color)
    {
        Background.color = color;
        Background.gameObject.SetActive(true);
    }
}
