/*
 * A Button that also raises OnLongTab once the pointer is held for TimeToLongTab seconds without
 * being lifted or dragged. It can also skip its click after a drag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LongTabButton : Button, IDragHandler
{
    public float TimeToLongTab = 1.0f;
    public UnityEvent OnLongTab;
    public bool ClickOnDrag = false;

    private float _longTabTimer = 0.0f;
    /// <summary>
    /// The running enumerator is kept so that StopCoroutine can stop that exact instance.
    /// </summary>
    private IEnumerator _longTabCo = null;

    void StopLongTab()
    {
        if (_longTabCo != null)
        {
            StopCoroutine(_longTabCo);
            _longTabCo = null;
        }
    }

    IEnumerator LongTab()
    {
        _longTabTimer = 0.0f;
        while (_longTabTimer < TimeToLongTab)
        {
            _longTabTimer += Time.deltaTime;
            yield return null;
        }

        DoLongTab();
    }

    void DoLongTab()
    {
        OnLongTab.Invoke();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
		StopLongTab();
		// Any earlier timer is stopped first, so each press counts from zero.
		_longTabCo = LongTab();
		StartCoroutine(_longTabCo);
		base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        StopLongTab();
        base.OnPointerUp(eventData);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
		// A click at the end of a drag is dropped unless ClickOnDrag is set.
		if (!eventData.dragging || ClickOnDrag)
        	base.OnPointerClick(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
		StopLongTab();
	}
}
