/*
 * Button that drops a click ending a drag unless ClickOnDrag is set. Implementing IDragHandler
 * makes it receive drag events itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(GAButtonTracker))]
public class UIButtonExstention : Button, IDragHandler
{
    public bool ClickOnDrag = false;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging && !ClickOnDrag)
            return;

        base.OnPointerClick(eventData);
    }


    public void OnDrag(PointerEventData eventData)
    {
        //Tap is not called if we allow drags.
    }
}
