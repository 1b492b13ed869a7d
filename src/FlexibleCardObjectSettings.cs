/*
 * Holds layout values for a card element and applies them to a RectTransform. Alignment uses a 1-9
 * grid: 1-3 is the top row, 4-6 the middle and 7-9 the bottom, and 1/4/7 is the left column, 2/5/8
 * the centre and 3/6/9 the right. Anchors and pivot are set to the same point, so X and Y act as
 * inward offsets. For example, Alignment 3 with X 10 and Y 20 gives anchor (1,1) and position
 * (-10,-20).
 */
using UnityEngine;
using UnityEngine.UI;

public class FlexibleCardObjectSettings {
	public int Alignment; 
	public float Height;
	public float Width;
	public float X;
	public float Y;
	public string Color;
	public TextAnchor TextAlignment;
	public int FontSize;
	
	private RectTransform _transform;
	public RectTransform Transform {
		get {
			return _transform;
		}
	}

	public void SetTransform (int alignment, float height, float width, float x, float y) {
		Alignment = alignment;
		Height = height;
		Width = width;
		X = x;
		Y = y;
	}

	public void SetFlexibleTransform(RectTransform transformToSet) {
		transformToSet.anchorMax = new Vector2 (GetAnchorx (), GetAnchory ());
		transformToSet.anchorMin = new Vector2 (GetAnchorx (), GetAnchory ());
		transformToSet.sizeDelta = new Vector2 (Width,  Height);
		float newXCoord = -1f;
		// X is negated only for the right column (3, 6, 9), which pushes the element left from the
		// right edge.
		if (Alignment == 1 || Alignment == 2 || Alignment == 4 || Alignment == 5 ||  Alignment == 7 || Alignment == 8) {
			newXCoord = X;
		}
		else {
			newXCoord = -X;
		}
		float newYCoord = -1f;
		// Y stays positive only for the bottom row. For the top and middle rows it is negated,
		// moving the element downward.
		if (Alignment == 7 || Alignment == 8 || Alignment == 9) {
			newYCoord = Y;
		}
		else {
			newYCoord = -Y;
		}

		transformToSet.anchoredPosition = new Vector2 (newXCoord, newYCoord);
		transformToSet.pivot = new Vector2 (GetAnchorx (), GetAnchory ());
	}

	/// <summary>
	/// Returns -1 for any Alignment outside 1-9.
	/// </summary>
	private float GetAnchorx () {
		if (Alignment == 3 || Alignment == 6 || Alignment == 9) {
			return 1f;
		}
		else if (Alignment == 2 || Alignment == 5 || Alignment == 8) {
			return 0.5f;
		}
		else if (Alignment == 1 || Alignment == 4 || Alignment == 7) {
			return 0f;
		}
		return -1f;
	}

	private float GetAnchory () {
		if (Alignment == 1 || Alignment == 2 || Alignment == 3) {
			return 1f;
		}
		else if (Alignment == 4 || Alignment == 5 || Alignment == 6) {
			return 0.5f;
		}
		else if (Alignment == 7 || Alignment == 8 || Alignment == 9) {
			return 0f;
		}
		return -1f;
	}
}
