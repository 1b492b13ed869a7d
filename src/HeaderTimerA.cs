/*
 * Drives a header countdown bar in which two fill images shrink as normalized time grows, over a
 * faint background tinted from the game's header font colour. Initialize empties the bars, moves
 * this object under the controller's header and tints the images. Callers then report progress
 * through SetNormalizedTime.
 */
using Think;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

public class HeaderTimerA : MonoBehaviour, IMiniGameUIComponent, IMiniGameTimerUI
{
	private MiniGameContext _context;
	public Image FillTimerLeft; 
	public Image FillTimerRight; 
	public Image FillTimerBg; 

	public RectTransform MainTransform
	{
		get
		{
			return this.transform as RectTransform;
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive (false);
	}

	public void Initialize(MiniGame game, MiniGameContext context)
	{
		ResetAll ();
		this._context = context;
		this.transform.parent = (this._context.Controller.Header as IMiniGameUIComponent).MainTransform;
		// Zeroed after reparenting so the bar sits on the header's anchor point.
		this.MainTransform.anchoredPosition = new Vector2 (0.0f, 0.0f);
		FillTimerLeft.color = ColorManager.ParseHex (game.HeaderFontColor);
		FillTimerRight.color = ColorManager.ParseHex (game.HeaderFontColor);
		var _fillColor = ColorManager.ParseHex(game.HeaderFontColor);
		_fillColor.a = 0.1f;
		FillTimerBg.color = _fillColor;
	}

	public void ResetAll()
	{
		SetNormalizedTime (0f);
	}

	public void Show()
	{
		this.gameObject.SetActive (true);
	}

	public void SetNormalizedTime(float time)
	{
		// Both bars show remaining time, so 0 fills them, 0.25 leaves 0.75 and 1 empties them.
		FillTimerLeft.fillAmount = 1 - time;
		FillTimerRight.fillAmount = 1 - time;
	}
}
