/*
 * Fills a match-preview header from a game's match extras: it sets the upper-cased team names and
 * a future-time label built from the expiration date, and applies per-team colours to configurable
 * arrays of images and texts. Show and Hide toggle the object, and ResetAll does nothing.
 */
using System;
using Think;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

public class MatchPreviewHeader : MonoBehaviour, IMiniGameUIComponent, IMiniGameHeader
{
	public Text HomeTeamText;
	public Text AwayTeamText;
	public Text MatchstartTime;
	public Text[] HomeColoredTexts;
	public Text[] AwayColoredTexts;
	public Image[] HomeColoredImages;
	public Image[] AwayColoredImages;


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
		MatchstartTime.text = Singleton<LanguageManager>.Instance.FormatFutureTime (game.ExpirationDate).ToUpper ();
		// Every field below is read from these extras, so a null result throws before any team
		// text or colour is set.
		var extras = game.GetQuizExtras<MatchQuizExtras> (); 
		HomeTeamText.text = extras.HomeTeam.ToUpper ();
		AwayTeamText.text = extras.AwayTeam.ToUpper ();
		// Images take each team's base colour, while the text arrays below use separate font
		// colours, and an empty array simply skips its colouring.
		foreach (var image in HomeColoredImages) {
			image.color = ColorManager.ParseHex (extras.HomeColor); 
		}
		foreach (var image in AwayColoredImages) {
			image.color = ColorManager.ParseHex (extras.AwayColor); 
		}
		foreach (var text in HomeColoredTexts) {
			text.color =  ColorManager.ParseHex (extras.HomeFontColor); 
		}
		foreach (var text in AwayColoredTexts) {
			text.color =  ColorManager.ParseHex (extras.AwayFontColor); 
		}
	}

	/// <summary>
	/// Clears nothing, so values stay until the next Initialize overwrites them.
	/// </summary>
	public void ResetAll()
	{
	}

	public void Show()
	{
		this.gameObject.SetActive (true);
	}
}
