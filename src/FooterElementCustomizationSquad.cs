/*
 * Footer button that opens the customization page only when a tap moves the selection to it.
 * Tapping it while already selected does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FooterElementCustomizationSquad : FooterElement
{
    public override void OnClick()
    {
        if (IsTransitioning || CardAnimation.IsAnyAnimating)
            return;

        if (Footer.Instance.SetNewSelection(this))
        {
            _lastTransitionStart = Time.time;
            PageController.Instance.ShowCustomizationPage(false);
            base.OnClick();
        }
    }
}
