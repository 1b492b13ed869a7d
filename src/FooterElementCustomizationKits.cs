/*
 * Footer button that opens the kits customization page both on a repeat tap and when it newly
 * takes the selection. Taps are ignored while a transition or card animation runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterElementCustomizationKits : FooterElement
{
    public override void OnClick()
    {
        if (IsTransitioning || CardAnimation.IsAnyAnimating)
            return;

        if (Footer.Instance.CurrentSelection == this)
        {
            _lastTransitionStart = Time.time;
            PageController.Instance.ShowKitsCustomizePage(false);
            base.OnClick();
        }
        else if (Footer.Instance.SetNewSelection(this))
        {
            _lastTransitionStart = Time.time;
            PageController.Instance.ShowKitsCustomizePage(false);
            base.OnClick();
        }
    }
}
