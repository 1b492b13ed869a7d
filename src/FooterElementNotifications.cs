/*
 * Footer button for the notifications scroller view whose dot mirrors NotificationItemManager's
 * unseen flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterElementNotifications : FooterElement
{
    public Image NewNotificationDot;
    public SVGImporter.SVGImage NewNotificationDotSVG;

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
            NavigationManager.Instance.ShowView(Views.ScrollerNotifications);
            base.OnClick();
        }
    }
    /// <summary>
    /// Subscribing and then applying HasNewNotifications immediately keeps the dot right after the
    /// object is re-enabled.
    /// </summary>
    protected void OnEnable()
    {
        NotificationItemManager.OnHasNewNotificationsChanged += OnHasNewNotificationsChanged;
        OnHasNewNotificationsChanged(NotificationItemManager.HasNewNotifications);
        base.OnEnable();
    }
    protected void OnDisable()
    {
        NotificationItemManager.OnHasNewNotificationsChanged -= OnHasNewNotificationsChanged;
    }

    /// <summary>
    /// The Image dot takes precedence when assigned, otherwise the SVG dot is toggled, so at least
    /// one of the two must be set.
    /// </summary>
    private void OnHasNewNotificationsChanged(bool hasNewNotifications)
    {
        if (NewNotificationDot != null)
        {
            NewNotificationDot.gameObject.SetActive(hasNewNotifications);
        }
        else
        {
            NewNotificationDotSVG.gameObject.SetActive(hasNewNotifications);
        }
    }
}
