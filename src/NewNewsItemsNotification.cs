/*
 * Slides a notification panel in from above and back out, and runs a caller-supplied action when
 * the user picks roll-up. Init stores the action and starts CR_Show, which sets isReady only once
 * the slide-in ends. Both click handlers act only while isReady is set and clear it first, so a
 * second click, or a click during an animation, does nothing. Each Do method stops its previous
 * coroutine before starting a new one.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class NewNewsItemsNotification : MonoBehaviour {

	public GameObject Content;

	Action onRollUp;

	public float AnimTime;
	public AnimationCurve AnimCurve;

	bool isReady;



	public void Init(Action _onRollUp) {
		onRollUp = _onRollUp;
		DoShow();
	}

	public void ClickRollUp() {
		if (isReady) {
			isReady = false;
			if (onRollUp != null) {
				onRollUp();
			}
			DoHide();
		}
	}

	public void ClickCancel() {
		if (isReady) {
			isReady = false;
			DoHide();
		}
	}


	void DoHide() {
		if (cr_close != null) {
			StopCoroutine(cr_close);
		}
		cr_close = CR_Close();
		StartCoroutine(cr_close);
	}

	void DoShow() {
		if (cr_show != null) {
			StopCoroutine(cr_show);
		}
		cr_show = CR_Show();
		StartCoroutine(cr_show);
	}


	IEnumerator cr_show;

	IEnumerator CR_Show() {
		Content.SetActive(true);

		float timer = AnimTime;
		float timerMax = timer;
		RectTransform rt = Content.GetComponent<RectTransform>();
		// Starts one panel height above its resting anchored position (y = height) and eases down
		// to zero.
		Vector2 fromPosition = new Vector2(0f, rt.rect.height);
		while (timer > 0f) {
			// Each step is capped at 0.03 s, so after a long frame the slide continues instead of
			// jumping; with AnimTime 1 it takes at least 34 frames.
			timer -= Mathf.Min(Time.deltaTime,0.03f);
			rt.anchoredPosition = Vector2.Lerp(fromPosition, Vector2.zero, AnimCurve.Evaluate(1f - (timer / timerMax)));

			yield return null;
		}
		rt.anchoredPosition = Vector2.zero;

		isReady = true;
		yield return null;
	}

	IEnumerator cr_close;

	IEnumerator CR_Close() {
		isReady = false;
		float timer = AnimTime;
		float timerMax = timer;
		RectTransform rt = Content.GetComponent<RectTransform>();
		Vector2 toPosition = new Vector2(0f, rt.rect.height);
		while (timer > 0f) {
			timer -= Mathf.Min(Time.deltaTime,0.03f);
			rt.anchoredPosition = Vector2.Lerp(Vector2.zero, toPosition, AnimCurve.Evaluate(1f - (timer / timerMax)));

			yield return null;
		}
		// The panel is put back at its resting position before it is deactivated.
		rt.anchoredPosition = Vector2.zero;

		Content.SetActive(false);

		yield return null;
	}
}
