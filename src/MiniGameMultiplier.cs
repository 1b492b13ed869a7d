/*
 * Shows a multiplier label that scales up and fades out, then destroys itself. Init destroys the
 * object at once for a multiplier of 1; otherwise it sets the "X{n}" text and optional start color
 * and alpha, and starts the animation coroutine if the object is active.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MiniGameMultiplier : MonoBehaviour 
{
	public RectTransform thisRT;
	public Text MultiplierText;
	public AnimationCurve ScaleCurve;
	public AnimationCurve FadeCurve;
	public Vector3 ScaleVector;

	private Color endColor;
	public float AnimTime = 0.5f;

	private Color startColor = new Color();

	public void Init(int multiplier = 1, float startAlpha = -1f,Color _startColor = new Color() )
	{
		if (multiplier == 1)
		{
			Destroy(gameObject);
			return;
		}

		startColor = _startColor;

		// -1 means the given color's own alpha is kept.
		if(startAlpha != -1f)
		{
			startColor.a = startAlpha;
		}

		MultiplierText.text = string.Format("X{0}", multiplier);

		// If the object is inactive no animation runs, so it is also never destroyed by this
		// script.
		if(gameObject.activeInHierarchy)
			StartCoroutine(DoTheThing());
	}

	private IEnumerator DoTheThing()
	{
		// A start color equal to new Color() counts as not given, and the text's current color is
		// used instead.
		if(startColor != new Color())
		{
			MultiplierText.color = startColor;
		}
		else	
		{
			startColor = MultiplierText.color;
		}

		endColor = startColor;
		endColor.a = 0f;

		float timer = AnimTime;
		while(timer > 0f)
		{
			// Each step is capped at 0.03 seconds so a slow frame cannot skip the animation: with
			// AnimTime 0.5 it lasts at least 17 frames.
			timer -= Mathf.Clamp(Time.deltaTime, 0, 0.030f);
			thisRT.localScale = ScaleVector * ScaleCurve.Evaluate(1f - timer/AnimTime);
			MultiplierText.color = Color.Lerp(startColor, endColor, FadeCurve.Evaluate(1f-timer/AnimTime));
			yield return null;
		}
		yield return null;
		Destroy(gameObject);
	}
}
