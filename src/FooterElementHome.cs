/*
 * Footer button for the profile scroller view. Tapping it while selected closes all pages to
 * reveal the view; otherwise it takes the selection and shows that view.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterElementHome : FooterElement
{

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
            NavigationManager.Instance.ShowView(Views.ScrollerProfile);
            base.OnClick();
        }
    }
}
