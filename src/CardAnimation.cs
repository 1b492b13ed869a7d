/*
 * Plays a ripple effect over a card. A circle grows or shrinks from the touch point while the
 * background's alpha follows animation curves, tinted with the card's background colour. DoExpand
 * and DoContract each set IsAnimating, store a completion callback and start a coroutine. Both
 * coroutines hide the objects, clear the flag and invoke the callback at the end. A static list of
 * started instances lets IsAnyAnimating report whether any card is mid-animation. Contract colours
 * are captured during the most recent expand.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SVGImporter;

using System;

public class CardAnimation : MonoBehaviour {
	public Transform Circle;
	public Transform Background;

	public float ExpandTime;
	public Vector3 ExpandSizeFrom;
	public Vector3 ExpandSizeTo;
	public AnimationCurve ac_ExpandSize;
	private Color ExpandColorFrom = Color.white;
	private Color ExpandColorTo = Color.white;
	public AnimationCurve ac_ExpandColor;
	public AnimationCurve ac_ExpandAlphaBackground;
	public event Action Expanded;
	private Action whenDoneExpanding;

	/// <summary>
	/// Caps each frame's step at 0.03 seconds so a long frame does not skip the animation. At 20
	/// fps, 0.05 is clamped to 0.03, so a 0.3-second expand takes 10 frames, about 0.5 seconds of
	/// real time.
	/// </summary>
	private float thisDeltaTime {
		get {
			return Mathf.Clamp(Time.deltaTime, 0, 0.03f);
		}
	}

	public float ContractTime;
	public Vector3 ContractSizeFrom;
	public Vector3 ContractSizeTo;
	public AnimationCurve ac_ContractSize;
	private Color ContractColorFrom = Color.white;
	private Color ContractColorTo = Color.white;
	public AnimationCurve ac_ContractColor;
	public AnimationCurve ac_ContractAlphaBackground;
	public event Action Contracted;
	private Action whenDoneContracting;

	public bool IsAnimating { get; private set; }
	/// <summary>
	/// Every started instance is added and removed when destroyed, so IsAnyAnimating checks every
	/// live card that has run Start.
	/// </summary>
	private static List<CardAnimation> staticanimators = new List<CardAnimation>();
	/// <summary>
	/// Cached once so IsAnyAnimating does not build a new delegate on each query.
	/// </summary>
	private static Predicate<CardAnimation> bao = delegate(CardAnimation x) { return x.IsAnimating; };
	public static bool IsAnyAnimating { get {return staticanimators.Exists(bao);}}

	void Start() {
		staticanimators.Add (this);
	}

	void OnDestroy() {
		staticanimators.Remove (this);
	}

	/// <summary>
	/// Starts hidden each time the object is enabled. The circle and background appear only while a
	/// coroutine runs.
	/// </summary>
	void OnEnable () {
		Circle.gameObject.SetActive (false);
		Background.gameObject.SetActive (false);
	}

	void OnDisable () {
		// Skips touching child objects while the application shuts down.
		if (AppStateManager.ApplicationIsQuitting) {
			return;
		}
		Circle.gameObject.SetActive (false);
		Background.gameObject.SetActive (false);
		// Deactivating the object stops its coroutines before they reach their end. This reset
		// keeps IsAnyAnimating from staying true, and the pending callback is not called.
		this.IsAnimating = false;
	}
	
	public void DoExpand(Card element, Action whenDone) {
		this.IsAnimating = true;
		whenDoneExpanding = whenDone;
		StartCoroutine(CR_DoExpand (element));
	}

	/// <summary>
	/// Copies the card's colour into all four expand and contract colours. The later contract
	/// therefore reuses the colour from the most recent expand.
	/// </summary>
	private IEnumerator CR_DoExpand(Card element) {
		if (element.BackGroundImage != null) {
			ExpandColorFrom = element.BackGroundImage.color;
			ExpandColorTo = element.BackGroundImage.color;
			ContractColorFrom = element.BackGroundImage.color;
			ContractColorTo = element.BackGroundImage.color;
		} else {
			ExpandColorFrom = element.BackGroundImageSVG.color;
			ExpandColorTo = element.BackGroundImageSVG.color;
			ContractColorFrom = element.BackGroundImageSVG.color;
			ContractColorTo = element.BackGroundImageSVG.color;
		}
		Vector2 point = Vector2.zero;
		// Converts the pointer's screen position into Background's local space through
		// Camera.main, so the circle grows from where the user touched.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(Background.GetComponent<RectTransform>(), Input.mousePosition, Camera.main, out point);
		Circle.localPosition = new Vector3(point.x, point.y, Circle.localPosition.z);
		Circle.gameObject.SetActive (true);
		Background.gameObject.SetActive (true);
		float timer = ExpandTime;
		Vector3 scaler = Vector3.one;
		Color coloring = ExpandColorFrom;
		Color coloringBackground = ExpandColorTo;
		while (timer > 0) {
			timer -= thisDeltaTime;
			scaler = Vector3.Lerp(ExpandSizeFrom, ExpandSizeTo, ac_ExpandSize.Evaluate(1 - timer/ExpandTime));
			Circle.localScale = scaler;
			coloring = Color.Lerp(ExpandColorFrom, ExpandColorTo, ac_ExpandColor.Evaluate(1 - timer/ExpandTime));
			Circle.GetComponent<Renderer>().material.color = coloring;
			// The background keeps the RGB of ExpandColorTo. Only its alpha comes from the curve.
			coloringBackground.a = ac_ExpandAlphaBackground.Evaluate(1 - timer/ExpandTime);
			// Background may carry either a UI Image or an SVGImage. Each one found is updated.
			Image img = Background.GetComponent<Image>();
			if (img != null) {
				img.color = coloringBackground;
			}
			SVGImage svg = Background.GetComponent<SVGImage>();
			if (svg != null) {
				svg.color = coloringBackground;
			}
			yield return null;
		}
		// The callback runs before the objects are hidden and IsAnimating is cleared, so code it
		// triggers still sees this card as animating.
		if (whenDoneExpanding != null) {
			whenDoneExpanding();
		}
		Circle.gameObject.SetActive (false);
		Background.gameObject.SetActive (false);
		this.IsAnimating = false;

		yield return null;
	}

	public void DoContract(bool instant, Action whenDone) {
		this.IsAnimating = true;
		whenDoneContracting = whenDone;
		StartCoroutine(CR_DoContract (instant));
	}

	/// <summary>
	/// If no expand has run yet, the contract colours are still white.
	/// </summary>
	private IEnumerator CR_DoContract(bool instant) {
		// With instant set, the tween is skipped and the callback and cleanup happen on the first
		// coroutine step.
		if (!instant) {
			Circle.gameObject.SetActive (true);
			Background.gameObject.SetActive (true);
			float timer = ContractTime;
			Vector3 scaler = Vector3.one;
			Color coloring = ContractColorFrom;
			Color coloringBackground = ContractColorTo;
			while (timer > 0) {
				timer -= thisDeltaTime;
				scaler = Vector3.Lerp(ContractSizeFrom, ContractSizeTo, ac_ContractSize.Evaluate(1 - timer/ContractTime));
				Circle.localScale = scaler;
				coloring = Color.Lerp(ContractColorFrom, ContractColorTo, ac_ContractColor.Evaluate(1 - timer/ContractTime));
				Circle.GetComponent<Renderer>().material.color = coloring;
				// Same alpha-only treatment as the expand, driven by the contract curve.
				coloringBackground.a = ac_ContractAlphaBackground.Evaluate(1 - timer/ContractTime);
				Image img = Background.GetComponent<Image>();
				if (img != null) {
					img.color = coloringBackground;
				}
				SVGImage svg = Background.GetComponent<SVGImage>();
				if (svg != null) {
					svg.color = coloringBackground;
				}
				yield return null;
			}
		}
		if (whenDoneContracting != null) {
			whenDoneContracting ();
		}
		Circle.gameObject.SetActive (false);
		Background.gameObject.SetActive (false);
		this.IsAnimating = false;

		yield return null;
	}
}
