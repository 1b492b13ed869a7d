/*
 * Renders one row of a challenge selection list from a MiniGameChallengeSelectorObject and keeps
 * the row in step with that object. Init binds the row to an object and subscribes to its
 * SelectedChanged event, which redraws the row through SetUI. User toggles flow back through
 * OnToggleChanged into the object's ToggleSelected. The _isIniticalized flag, shared by Init and
 * the toggle handlers, keeps state that code writes from being echoed back as a user choice.
 */
using UnityEngine;
using Think.Common;
using UnityEngine.UI;

public class MiniGameChallengeSelectorElement : MonoBehaviour {

	public Text HeaderOnly;
	public Text Name;
	public Text UserName;
	public GameObject ToggleObject;
	public Text StatusText;

	MiniGameChallengeSelectorObject _currentObject;

	public Toggle Toggle;

	bool _isIniticalized;

	public Color SelectedFontColor;
	public Color NotSelectedFontColor;

	public GameObject Divider;

	public void Init(MiniGameChallengeSelectorObject selectorObject) {
		// Unhooks the previously bound object, so a reused row no longer redraws when that object
		// changes.
		if (_currentObject != null) {
			_currentObject.SelectedChanged -= OnObjectStateChanged;
		}
		// Stays false while Toggle.isOn is assigned below. In Unity that assignment can raise the
		// toggle's value-changed event, and the guard in OnToggleChanged then ignores it instead
		// of calling ToggleSelected.
		_isIniticalized = false;
		_currentObject = selectorObject;
		SetUI();
		_currentObject.SelectedChanged += OnObjectStateChanged;
		Toggle.isOn = selectorObject.IsSelected;
		_isIniticalized = true;
	}

	void SetUI() {
		UserName.gameObject.SetActive(false);
		// A non-empty Header makes the row a section title: only HeaderOnly shows, with no toggle,
		// status, name or divider.
		if (!string.IsNullOrEmpty(_currentObject.Header)) {
			HeaderOnly.text = _currentObject.Header;
			HeaderOnly.gameObject.SetActive(true);
			ToggleObject.SetActive(false);
			StatusText.gameObject.SetActive(false);
			Name.gameObject.SetActive(false);
			Divider.SetActive(false);
		} else {
			Divider.SetActive(true);
			Name.text = _currentObject.Friend.FullName;
			if (_currentObject.UseUserHandleAswell) {
				UserName.text = "@" + _currentObject.Friend.TeamName.Simplify();
				UserName.gameObject.SetActive(true);
			}
			HeaderOnly.gameObject.SetActive(false);
			Name.gameObject.SetActive(true);
			// A status text takes the toggle's place, so such a friend row cannot be toggled.
			if (!string.IsNullOrEmpty(_currentObject.StatusText)) {
				StatusText.text = _currentObject.StatusText;
				ToggleObject.SetActive(false);
				StatusText.gameObject.SetActive(true);
			} else {
				ToggleObject.SetActive(true);
				StatusText.gameObject.SetActive(false);
			}
		}
		// Runs for header rows too, so both text colours track IsSelected even while hidden.
		Name.color = _currentObject.IsSelected ? SelectedFontColor : NotSelectedFontColor;
		UserName.color = _currentObject.IsSelected ? SelectedFontColor : NotSelectedFontColor;
	}

	void OnObjectStateChanged() {
		SetUI();
	}

	public void ToggleSimple() {
		if (_isIniticalized) {
			Debug.Log("Toggle Simple Changed: " + Toggle.isOn.ToString());
		}
	}

	public void OnToggleChanged(bool toggle) {
		if (_isIniticalized) {
			Debug.Log("Toggle Changed: " + toggle.ToString());
			_currentObject.ToggleSelected(toggle);
		}
	}
}
