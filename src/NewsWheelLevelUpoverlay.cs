/*
 * Shows the level-up screen with the level read from NewsGameManager, and on continue runs an
 * optional action and hides. NewsWheelGame calls Show after GainLevel, so the level shown is
 * already the new one.
 */
using UnityEngine;
using Think.Data.Models;
using System;
using UnityEngine.UI;

public class NewsWheelLevelUpoverlay : MonoBehaviour {

	public Text LevelHeader;
	public Text LevelDescription;
	public Text Buttontext;

	public Action _doneAction;
	/// <summary>
	/// doneAction runs when the screen is closed.
	/// </summary>
	public void Show(Action doneAction = null) {
		_doneAction = doneAction;
		gameObject.SetActive(true);
		LevelHeader.text = "LEVEL " + Singleton<NewsGameManager>.Instance.UserData.Level;
		LevelDescription.text = "Congratulations!You've just leveled up and are now in level " + Singleton<NewsGameManager>.Instance.UserData.Level + ". Also you are now considered to be and 'intermediate' fan.";
	}
	public void ContinueClick() {
		if (_doneAction != null) {
			_doneAction();
		}
		// Cleared after running, so a later ContinueClick without a new Show cannot repeat it.
		_doneAction = null;
		gameObject.SetActive(false);
	}
}
