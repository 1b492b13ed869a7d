using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One button of the footer. Subclasses act on a tap; the base knows the view or page the button
/// stands for, colours it by selection and ignores taps shortly after a switch.
/// </summary>
public class FooterElement : MonoBehaviour
{
    public enum FooterElementType { Home, Search, News, OnlineGame, Notifications, MiniGames, Quiz, CustomizationSquad, CustomizationKits }

    public FooterElementType _type;
    public Text Label;
    public SVGImage Icon;

    /// <summary>
    /// Seconds after a switch during which taps are ignored.
    /// </summary>
    public float TransitionTime = 0.5f;
    protected float _lastTransitionStart = float.MinValue;

    public bool IsTransitioning
    {
        get { return Time.time - _lastTransitionStart < TransitionTime; }
    }

    public PageType? AssociatedPageType
    {
        get
        {
            switch (_type)
            {
                case FooterElementType.CustomizationSquad: return PageType.PlayerCustomization;
                case FooterElementType.CustomizationKits: return PageType.KitsCustomization;
                default: return null;
            }
        }
    }

    public Views? AssociatedViewType
    {
        get
        {
            switch (_type)
            {
                case FooterElementType.Home: return Views.ScrollerProfile;
                case FooterElementType.Search: return Views.ScrollerSearch;
                case FooterElementType.News: return Views.ScrollerNews;
                case FooterElementType.OnlineGame: return Views.ScrollerOnlineGame;
                case FooterElementType.Notifications: return Views.ScrollerNotifications;
                case FooterElementType.MiniGames: return Views.ScrollerMiniGames;
                case FooterElementType.Quiz: return Views.ScrollerQuiz;
                default: return null;
            }
        }
    }

    /// <summary>
    /// Called by the subclasses after they acted on a tap; the base has nothing to add.
    /// </summary>
    public virtual void OnClick()
    {
    }

    /// <summary>
    /// Shown again (e.g. after the footer swapped its set): takes the colours of the current set.
    /// </summary>
    protected void OnEnable()
    {
        if (Footer.Instance.CurrentVisuals != null)
            Select(Footer.Instance.CurrentSelection == this);
    }

    public void Select(bool selected)
    {
        var visuals = Footer.Instance.CurrentVisuals;
        Label.color = selected ? visuals.ColorSelectedText : visuals.ColorDeselectedText;
        Icon.color = selected ? visuals.ColorSelectedIcon : visuals.ColorDeselectedIcon;
    }
}
