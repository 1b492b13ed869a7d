/*
 * Scroll rect that forwards drag begin, drag and drag end to normal scrolling only when the
 * event's selected object is not ImageSlider, so dragging that object leaves this view still. The
 * pointer down and click handlers are empty virtual methods for subclasses to override.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ImageSliderScrollRect : ScrollRect, IPointerClickHandler, IPointerDownHandler
{
    public GameObject ImageSlider;

    // Use this for initialization
    protected void Start()
    {
        base.Start();
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.selectedObject != ImageSlider)
            base.OnBeginDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        if (eventData.selectedObject != ImageSlider)
            base.OnDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if(eventData.selectedObject != ImageSlider)
            base.OnEndDrag(eventData);
    }

    public virtual void OnPointerDown (PointerEventData eventData) { }
    
    public virtual void OnPointerClick(PointerEventData eventData) { }
}
