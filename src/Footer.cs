/*
 * Keeps the bottom navigation bar in step with whatever view or page is showing. Navigation and
 * page events lead to UpdateFooter, which maps the footer type to a colour set and a set of
 * element types, then highlights the element tied to the current page or view. If the new set of
 * elements differs from the previous one, a coroutine tips Content edge-on, swaps the elements
 * while it is invisible and tips it back; otherwise the elements are swapped at once. Footer
 * elements call SetNewSelection when tapped to claim the highlight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Footer : Singleton<Footer>
{
    /// <summary>
    /// One colour set per footer type. UpdateFooter falls back to the first entry when no type
    /// matches, so the visuals list must not be empty or First throws.
    /// </summary>
    [Serializable]
    public class FooterVisuals
    {
        public FooterType TypeAssociated;

        public Color BackgroundColor;
        public Color ColorSelectedText;
        public Color ColorDeselectedText;
        public Color ColorSelectedIcon;
        public Color ColorDeselectedIcon;
    }

    public enum FooterType
    {
        None,
        Standard,
        Customization
    }
    /// <summary>
    /// Starts as None, the enum default. A first update with None therefore takes the "already in
    /// this mode" branch and leaves the elements as they are.
    /// </summary>
    public FooterType CurrentType { get; private set; }

    public RectTransform Content;
    public Image ContentBackground;

    public List<FooterVisuals> visuals;
    public List<FooterElement> elements;


    public FooterVisuals CurrentVisuals { get; private set; }
    public FooterElement CurrentSelection { get; private set; }

    #region Setup

    /// <summary>
    /// The previous and newest element sets, compared to decide whether a flip animation is needed.
    /// </summary>
    private FooterElement.FooterElementType[] _lastShownElements;
    private FooterElement.FooterElementType[] _currentShownElements;

    /// <summary>
    /// True only when both sets exist, have the same length and every current type appears in the
    /// last set. Order is ignored, so {Search, Home} after {Home, Search} needs no flip.
    /// </summary>
    private bool _lastElementsMatchCurrent
    {
        get
        {
            if (_lastShownElements == null)
                return false;
            else if (_currentShownElements == null)
                return false;
            else if (_lastShownElements.Length != _currentShownElements.Length)
                return false;

            foreach (var type in _currentShownElements)
            {
                if (!_lastShownElements.Contains(type))
                    return false;
            }

            return true;
        }
    }


    /// <summary>
    /// Opening, showing and hiding a page all go through one handler, which reads the current
    /// page's footer type.
    /// </summary>
    void OnEnable()
    {
        NavigationManager.ChangedView += NavigationManager_ChangedView;

        PageController.OnCloseAllPages += PageController_OnCloseAllPages;
        PageController.OnPageIsShown += PageController_OnNewPage;
        PageController.OnPageShow += PageController_OnNewPage;
        PageController.OnPageHide += PageController_OnNewPage;
    }

    void OnDisable()
    {
        if (AppStateManager.ApplicationIsQuitting) return;

        // The event subscriptions are not removed here, so shutting off the game object
        // breaks the footer. Shouldn't be an issue, but just making sure.

        DebugManager.LogWarning("Footer has been disabled - this breaks the footer!");
    }

    private void NavigationManager_ChangedView(BaseView view)
    {
        UpdateFooter(view.footerType);
    }

    private void PageController_OnCloseAllPages()
    {
        UpdateFooter(NavigationManager.Instance.CurrentView.footerType);
    }

    private void PageController_OnNewPage()
    {
        if (PageController.Instance.currentPage != null)
        {
            UpdateFooter(PageController.Instance.currentPage.footerType);
        }
    }
    #endregion Setup

    #region Responsiveness

    /// <summary>
    /// A new type picks its visuals and element set. None, or any unlisted type, hides Content and
    /// skips reselection. An unchanged type only refreshes the highlight.
    /// </summary>
    private void UpdateFooter(FooterType footertype)
    {
        bool showFooter = false;
        bool updateSelection = true;

        if (footertype == CurrentType)
        {
            //We're already in this mode, so jus let it stay there. 
            showFooter = true;
        }
        else
        {
            bool showContent = true;

            CurrentVisuals = visuals.FirstOrDefault(x => x.TypeAssociated == footertype);

            if (CurrentVisuals == null)
                CurrentVisuals = visuals.First();

            switch (footertype)
            {
                case FooterType.Standard:
                    // Debug builds add a News button in front of the four standard ones.
                    if (DebugManager.Instance.IsDebug())
                    {
                        SetFooterElements(new FooterElement.FooterElementType[] { FooterElement.FooterElementType.News, FooterElement.FooterElementType.Search, FooterElement.FooterElementType.Home, FooterElement.FooterElementType.OnlineGame, FooterElement.FooterElementType.Notifications });
                    }
                    else
                    {
                        SetFooterElements(new FooterElement.FooterElementType[] { FooterElement.FooterElementType.Search, FooterElement.FooterElementType.Home, FooterElement.FooterElementType.OnlineGame, FooterElement.FooterElementType.Notifications });
                    }
                    showFooter = true;
                    break;

                case FooterType.Customization:
                    SetFooterElements(new FooterElement.FooterElementType[] { FooterElement.FooterElementType.CustomizationSquad, FooterElement.FooterElementType.CustomizationKits });
                    showFooter = true;
                    break;
                // Because showFooter stays false here, the empty set below is applied. After a
                // non-empty set, that triggers a flip.
                default:
                    showContent = false;
                    updateSelection = false;
                    break;
            }

            Content.gameObject.SetActive(showContent);
        }

        if (!showFooter)
        {
            SetFooterElements(new FooterElement.FooterElementType[] { });
        }

        if (updateSelection)
        {
            SetSelected();
        }

        // This is set last so the comparison above sees the previous type.
        CurrentType = footertype;
    }

    /// <summary>
    /// An open page takes priority over the view. If no element matches either one, the old
    /// highlight stays.
    /// </summary>
    private void SetSelected()
    {
        if (PageController.Instance.currentPage != null)
        {
            var element = elements.FirstOrDefault(x => x.AssociatedPageType == PageController.Instance.currentPage.type);
            if (element != null)
            {
                SetNewSelection(element);
            }
        }
        else if (NavigationManager.Instance.CurrentView != null)
        {
            var element = elements.FirstOrDefault(x => x.AssociatedViewType == NavigationManager.Instance.CurrentView.ViewType);
            if (element != null)
            {
                SetNewSelection(element);
            }
        }
    }

    /// <summary>
    /// Shifts current to last before comparing. A running flip is stopped, so only the newest set
    /// is applied.
    /// </summary>
    private void SetFooterElements(FooterElement.FooterElementType[] typesToShow)
    {
        _lastShownElements = _currentShownElements;
        _currentShownElements = typesToShow;

        if (!_lastElementsMatchCurrent)
        {
            if (cr_flip != null)
            {
                StopCoroutine(cr_flip);
            }

            cr_flip = CR_Flip(typesToShow);
            StartCoroutine(cr_flip);
        }
        else
            UpdateElements(typesToShow);
    }

    /// <summary>
    /// Returns if the caller succesfully set a new selection.
    /// </summary>
    public bool SetNewSelection(FooterElement newSelection)
    {
        // Returns false only when newSelection is already selected. Passing null while something
        // is selected clears the highlight and returns true.
        if (CurrentSelection != newSelection || CurrentSelection == null)
        {
            if (CurrentSelection != null)
                CurrentSelection.Select(false);

            CurrentSelection = newSelection;

            if (CurrentSelection != null)
                CurrentSelection.Select(true);

            return true;  
        }

        return false;
    }
    #endregion Responsiveness

    #region Animations

    /// <summary>
    /// Caps each step at 0.03 s, so a 0.1 s frame hitch advances the flip by only 0.03 s. With
    /// FlipTime 0.4 each half then spans at least about 7 frames.
    /// </summary>
    float deltaTime
    {
        get
        {
            return Mathf.Clamp(Time.deltaTime, 0f, .03f);
        }
    }

    [Header("Animation")]
    IEnumerator cr_flip;
    public AnimationCurve FlipCurve;
    public float FlipTime = .4f;

    bool isAnimating;

    /// <summary>
    /// Each half counts timer down from FlipTime/2 and feeds 1 - timer/half, rising from 0 to 1 or
    /// slightly past it, into FlipCurve. At 90 degrees the content is edge-on, so the elements are
    /// swapped there.
    /// </summary>
    IEnumerator CR_Flip(FooterElement.FooterElementType[] typesToShow)
    {
        isAnimating = true;

        Vector3 fromR = new Vector3(0,0,0);
        Vector3 toR = new Vector3(90,0,0);

        float halfFlipTime = FlipTime / 2f;

        float timer = halfFlipTime;
        while (timer > 0)
        {
            timer -= deltaTime;
            Content.eulerAngles = Vector3.Lerp(fromR, toR, FlipCurve.Evaluate(1 - (timer / halfFlipTime)));
            yield return null;
        }

        UpdateElements(typesToShow);
        fromR = new Vector3(90, 0, 0);
        toR = new Vector3(0, 0, 0);

        timer = halfFlipTime;
        while (timer > 0)
        {
            timer -= deltaTime;
            Content.eulerAngles = Vector3.Lerp(fromR, toR, FlipCurve.Evaluate(1 - (timer / halfFlipTime)));
            yield return null;
        }

        yield return null;

        isAnimating = false;
    }

    /// <summary>
    /// An element is active exactly when its type is in the list. Elements whose type is absent are
    /// hidden.
    /// </summary>
    private void UpdateElements(FooterElement.FooterElementType[] typesToShow)
    {
        ContentBackground.color = CurrentVisuals.BackgroundColor;

        foreach (var element in elements)
        {
            if (typesToShow.Contains(element._type))
            {
                element.gameObject.SetActive(true);
            }
            else
            {
                element.gameObject.SetActive(false);
            }
        }
    }
    #endregion Animations

}
