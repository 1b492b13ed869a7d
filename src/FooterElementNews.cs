/*
 * Footer button for the news scroller view that also shows a dot while NewsItemManager reports
 * unseen news.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FooterElementNews : FooterElement
{
    public Image NewNewsDot;
    public SVGImporter.SVGImage NewNewsDotSVG;

    public static event Action<bool> OnNewsTap;

    public override void OnClick()
    {
        if (IsTransitioning || CardAnimation.IsAnyAnimating)
            return;

        if (Footer.Instance.CurrentSelection == this)
        {
            PageController.Instance.CloseAllPages();
            base.OnClick();
        }
        else
        if (Footer.Instance.SetNewSelection(this))
        {
            _lastTransitionStart = Time.time;
            NavigationManager.Instance.ShowView(Views.ScrollerNews);
            base.OnClick();
        }

        // This fires on every tap that passes the animation guard, even when the selection did not
        // change. It reports whether the dot was visible at tap time.
        if (OnNewsTap != null)
        {
            if (NewNewsDot != null)
            {
                OnNewsTap.Invoke(NewNewsDot.gameObject.activeSelf);
            }
            else
            {
                OnNewsTap.Invoke(NewNewsDotSVG.gameObject.activeSelf);
            }
        }
    }
    /// <summary>
    /// Applying the current flag right after subscribing corrects the dot for any change missed
    /// while disabled.
    /// </summary>
    protected void OnEnable()
    {
        NewsItemManager.OnHasNewNewsChanged += OnOnHasNewNewsChanged;
        OnOnHasNewNewsChanged(NewsItemManager.HasNewNews);
        base.OnEnable();
    }
    protected void OnDisable()
    {
        NewsItemManager.OnHasNewNewsChanged -= OnOnHasNewNewsChanged;
    }

    /// <summary>
    /// The Image dot is used when assigned, otherwise the SVG dot, so at least one of the two must
    /// be set.
    /// </summary>
    private void OnOnHasNewNewsChanged(bool hasNewNews)
    {
        if (NewNewsDot != null)
        {
            NewNewsDot.gameObject.SetActive(hasNewNews);
        }
        else
        {
            NewNewsDotSVG.gameObject.SetActive(hasNewNews);
        }
    }
}
