/*
 * A footer tab that opens the search scroller view and shows a dot while MiniGameChallengeManager
 * reports new challenges.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FooterElementSearch : FooterElement
{
    public SVGImporter.SVGImage NewNotificationDotSVG;

    public FooterElementSearch() : base()
    { }
    public override void OnClick()
    {
        // Clicks are dropped while this tab or any card is still animating.
        if (IsTransitioning || CardAnimation.IsAnyAnimating)
            return;

        // Tapping the tab that is already selected closes all pages instead of switching views.
        if (Singleton<Footer>.Instance.CurrentSelection == this)
        {
            Singleton<PageController>.Instance.CloseAllPages();
            base.OnClick();
        }
        else if (Singleton<Footer>.Instance.SetNewSelection(this))
        {
            _lastTransitionStart = Time.time;
            Singleton<NavigationManager>.Instance.ShowView(Views.ScrollerSearch);
            base.OnClick();
        }
    }
    protected void OnEnable()
    {
        MiniGameChallengeManager.HasNewChallengesChanged += OnHasNewNotificationsChanged;
        // Applies the current flag right away, so the dot is correct on enable without waiting for
        // the next change event.
        OnHasNewNotificationsChanged(Singleton<MiniGameChallengeManager>.Instance.HasNewChallenges);
        base.OnEnable();
    }
    protected void OnDisable()
    {
        MiniGameChallengeManager.HasNewChallengesChanged -= OnHasNewNotificationsChanged;
    }

    private void OnHasNewNotificationsChanged(bool hasNewNotifications)
    {
        NewNotificationDotSVG.gameObject.SetActive(hasNewNotifications);
    }
}
