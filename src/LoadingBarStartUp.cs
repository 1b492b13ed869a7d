/*
 * Sizes Fill horizontally as a share of Edge's width, either as a percentage or as a ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBarStartUp : MonoBehaviour {

	public RectTransform Edge;
	public RectTransform Fill;
	
	private bool isInitialized = false;
	
	// Use this for initialization
	void Start () {
		if(!isInitialized)
			FillPercentage = 0f;
	}
	
	public float FillPercentage {
		set {
			// The width is clamped between Edge's height and Edge's width. With Edge at 400x20, a
			// value of 50 gives 200, a value of 2 gives 8 (raised to 20), and 150 gives 400.
			Fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,Mathf.Max( Mathf.Min( Edge.rect.width * value / 100f, Edge.rect.width),Edge.rect.height));
			isInitialized = true;
		}
	}
	
	public float FillRatio {
		set {
			Fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,Mathf.Max( Mathf.Min( Edge.rect.width * value, Edge.rect.width),Edge.rect.height));
			isInitialized = true;
		}
	}

}
