/*
 * Runs the news wheel: six slots filled with unanswered news items, a spin that lands on one of
 * them, and the scoring after its question. Init draws the level, progress tabs and heart, then
 * fills the wheel. SpinWheel checks for a life, heart or DebugWheel and runs the Spin coroutine,
 * which turns Rotationobject, shows AcceptOverlay for the chosen item and empties its slot.
 * WheelQuestionFinished receives the result, updates the answer count, level and overlays, and
 * refills the empty slot. _currentWheel is the shared slot list, and _isSpinning blocks new spins
 * while one runs.
 */
using UnityEngine;
using System.Collections;
using Think.Common;
using System.Collections.Generic;
using Think.Data.Models;
using System.Linq;
using System;
using UnityEngine.UI;
using P31.InternalTypes.Manager;

public class NewsWheelGame : MonoBehaviour {

	public AnimationCurve SpinCutoffCurve;
	IEnumerator _spinner;

	public Transform Rotationobject;

	public float rotationsPerSecond = 2.0f;
	public float freeSpinRotations = 10.0f;
	public float cutoffRotations = 2.5f;

	List<NewsItem> _currentWheel = new List<NewsItem>();

	/// <summary>
	/// Placeholder for a slot with no item left; Spin never lands on it, and the refill treats it
	/// like an empty slot.
	/// </summary>
	NewsItem DummyEmptyItem = new NewsItem(){Title = "__EMPTY"};


	public NewsLifeComponent LifeComponent;

	public Text[] WheelTexts;
	public Image[] WheelImages;
	public Image[] WheelIcons;

	bool _isSpinning;

	public NewsWheelAcceptCategoryOverlay AcceptOverlay;

	public Color LevelCheeseColor;

	public Sprite TrophySprite;

	public Text CurrentLevelText;

	public NewsWheelLevelUpoverlay LevelOverlay;

	public NewsWheelOpponentPostGameOverlay PostGameOverlay;

	public Image[] QuestionLevelTabs;


	public Image SpinHeart;

	public bool DebugWheel;

	void Start () {
	}

	void Update() {

	}

	/// <summary>
	/// An active heart is drawn red at 0.7 alpha, otherwise white at 0.3.
	/// </summary>
	void SetSpinHeart(bool active) {
		Color c = active ? Color.red : Color.white;
		c.a = (active ? 0.7f : 0.3f);
		SpinHeart.color = c;
	}

	/// <summary>
	/// Lights one tab per correct answer: with tabs = 2, tabs 0 and 1 are opaque and tab 2 is at
	/// 0.3 alpha. QuestionLevelTabs needs at least three entries.
	/// </summary>
	void SetQuestionlevelTabs(int tabs) {
		for (int i = 0; i < 3; i++) {
			Color c = Color.white;
			c.a = tabs > i ? 1 : 0.3f;
			QuestionLevelTabs[i].color = c;
		}
	}

	public void Init() {
		CurrentLevelText.text = "LEVEL " + Singleton<NewsGameManager>.Instance.UserData.Level.ToString();

		SetNewsWheelItems();
		SetQuestionlevelTabs(Singleton<NewsGameManager>.Instance.UserData.CurrentCorrectAnswerCount);
		SetSpinHeart(Singleton<NewsGameManager>.Instance.UserData.HasActiveHeart);
	}

	/// <summary>
	/// Builds the candidates from all news items that have no answered entry and are not already on
	/// the wheel, newest PublishedOn first.
	/// </summary>
	void SetNewsWheelItems(int newsItemsToAdd = 6) {
		List<NewsItem> _newsItems = new List<NewsItem>();


		foreach (NewsItem item in Singleton<NewsItemManager>.Instance.NewsItems) {
			// Slots can hold null, because Spin clears the slot it lands on.
			if (!Singleton<NewsItemManager>.Instance.NewsItemAnswers.Exists(x=>x.NewsItemId == item.Id && x.Answered) && !_currentWheel.Exists(x => x != null && x.Id == item.Id)) {
				_newsItems.Add(item);
			}
		}


		_newsItems = _newsItems.OrderBy(x => x.PublishedOn).Reverse().ToList();

		// Only null or placeholder slots are filled, so items already on the wheel keep their
		// slot. While fewer slots hold level questions than NumberOfLevelItemsInWheel, the next
		// item becomes a level question; with no candidates left the slot gets the placeholder.
		for (int i = 0; i < newsItemsToAdd; i++) {
			if (_currentWheel.Count <= i) {
				_currentWheel.Add(null);
			}
			if (_currentWheel[i] == null || _currentWheel[i] == DummyEmptyItem) {
				if (_currentWheel.FindAll(x => x != null && x.IsLevelQuestion).Count < Singleton<NewsGameManager>.Instance.UserData.NumberOfLevelItemsInWheel && _newsItems.Count > 0) {
					_currentWheel[i] = _newsItems[0];
					_newsItems.RemoveAt(0);
					// Sets the flag on the NewsItem object itself, so it holds wherever else that
					// object is referenced.
					_currentWheel[i].IsLevelQuestion = true;
				} else if (_newsItems.Count > 0) {
					_currentWheel[i] = _newsItems[0];
					_newsItems.RemoveAt(0);
				} else {
					_currentWheel[i] = DummyEmptyItem;
				}
			}

		}

		// Every slot is redrawn, and GetNewsItemFriendAnswer is called with its item's id, the
		// placeholder's included.
		for (int i = 0; i < _currentWheel.Count; i++) {
			NewsItem item = _currentWheel[i];
			SetCheeseItem(i, item);
			Singleton<NewsGameManager>.Instance.GetNewsItemFriendAnswer(item.Id);
		}
	}

	/// <summary>
	/// Topic slots use the item's colours, with the same white-on-black fallback as the accept
	/// overlay; level slots show only the icon on LevelCheeseColor.
	/// </summary>
	void SetCheeseItem(int index, NewsItem item) {
		if (!item.IsLevelQuestion) {
			WheelTexts[index].text = !string.IsNullOrEmpty(item.Topic) ? item.Topic.ToUpper() : "UNKNOWN";
			if (string.IsNullOrEmpty(item.FontColor) || string.IsNullOrEmpty(item.BackgroundColor) || item.BackgroundColor == item.FontColor) {
				WheelTexts[index].color = Color.white;
				WheelImages[index].color = Color.black;
			} else {
				WheelTexts[index].color = ColorManager.ParseHex(item.FontColor);
				WheelImages[index].color = ColorManager.ParseHex(item.BackgroundColor);
			}
			WheelIcons[index].gameObject.SetActive(false);
		} else {
			WheelTexts[index].text = string.Empty;
			WheelTexts[index].color = Color.black;
			WheelImages[index].color = LevelCheeseColor;
			WheelIcons[index].color = Color.white;
			WheelIcons[index].gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// A wrong answer uses the spinner heart. Each correct non-level answer adds one to the count;
	/// on reaching 3 the count drops by 3 and one more level item is allowed on the wheel. For
	/// example, 2 correct plus this one gives 3, which becomes 0 with a new level slot.
	/// </summary>
	public void WheelQuestionFinished(bool wasCorrect, NewsItem finishedQuestion) {
		if (!wasCorrect) {
			Singleton<NewsGameManager>.Instance.UseHeartInSpinner();
			SetSpinHeart(Singleton<NewsGameManager>.Instance.UserData.HasActiveHeart);
		}

		if (wasCorrect && !finishedQuestion.IsLevelQuestion) {
			Singleton<NewsGameManager>.Instance.SetNumberOfCorrectAnswers(Singleton<NewsGameManager>.Instance.UserData.CurrentCorrectAnswerCount + 1);
		}
		if (Singleton<NewsGameManager>.Instance.UserData.CurrentCorrectAnswerCount >= 3) {
			Singleton<NewsGameManager>.Instance.SetNumberOfCorrectAnswers(Singleton<NewsGameManager>.Instance.UserData.CurrentCorrectAnswerCount - 3);
			Singleton<NewsGameManager>.Instance.AddNumberOfLevelItemsInWheel();
		}
		SetQuestionlevelTabs(Singleton<NewsGameManager>.Instance.UserData.CurrentCorrectAnswerCount);

		// A level question gives back its level slot whether it was answered right or wrong. When
		// right, the level-up overlay shows first and the post-game overlay opens from its done
		// action.
		if (finishedQuestion.IsLevelQuestion) {
			if (wasCorrect) {
				Singleton<NewsGameManager>.Instance.GainLevel();
				CurrentLevelText.text = "LEVEL " + Singleton<NewsGameManager>.Instance.UserData.Level.ToString();

				LevelOverlay.Show(() => {
					PostGameOverlay.Show(finishedQuestion, wasCorrect);
				});
			} else {
				PostGameOverlay.Show(finishedQuestion, wasCorrect);
			}
			Singleton<NewsGameManager>.Instance.RemoveNumberOfLevelItemsInWheel();
		} else {
			PostGameOverlay.Show(finishedQuestion, wasCorrect);
		}

		// Refills the slot that Spin set to null.
		SetNewsWheelItems();
	}


	public void SpinWheel() {
		DebugManager.Log(("SpinWheel clicked, _isSpinning: " + (_isSpinning).ToString()));
		if (!_isSpinning) {
			DebugManager.Log(("SpinWheel next, NewsGameManager.Instance.CanUseLife(): " + (Singleton<NewsGameManager>.Instance.CanUseLife()).ToString()));
			DebugManager.Log(("SpinWheel next, NewsGameManager.Instance.CanUseLife(): " + (Singleton<NewsGameManager>.Instance.UserData.HasActiveHeart).ToString()));
            DebugManager.Log(("SpinWheel next, NewsGameManager.Instance.CanUseLife(): " + (DebugWheel).ToString()));
            // A spin needs a usable life, an active heart or DebugWheel; a life is spent only when
            // there is neither an active heart nor DebugWheel.
            if ( Singleton<NewsGameManager>.Instance.CanUseLife( ) || Singleton<NewsGameManager>.Instance.UserData.HasActiveHeart || DebugWheel ) {

                if ( !Singleton<NewsGameManager>.Instance.UserData.HasActiveHeart && !DebugWheel ) {
                    LifeComponent.UseLife();
                }

				Singleton<NewsGameManager>.Instance.UseHeartToStartSpinner();
				SetSpinHeart(Singleton<NewsGameManager>.Instance.UserData.HasActiveHeart);
				



				DebugManager.Log("Starting spinner co");
				// Stopping the old spinner keeps two coroutines from turning the wheel at once.
				if (_spinner != null) {
					StopCoroutine(_spinner);
				}

				_spinner = Spin();
				StartCoroutine(_spinner);
			}
		}
	}

	IEnumerator Spin() {

		DebugManager.Log("Spin() start");

		_isSpinning = true;
		// Resetting to 0 makes the current angle subtracted in degreesToSpin 0, so the spin is
		// measured from a known angle.
		ResetWheelRotation();
		
		float spinSpeed = 360 * rotationsPerSecond;
		
		// With no real item on the wheel, nothing turns and the flag is simply cleared.
		if (_currentWheel.Exists(x=>x != null && x != DummyEmptyItem)) {
			int cheeseTarget = UnityEngine.Random.Range(0, 6);
			// Redraws until the slot holds a real item; the check above ensures at least one
			// exists.
			while (_currentWheel[cheeseTarget] == null || _currentWheel[cheeseTarget] == DummyEmptyItem) {
				cheeseTarget = UnityEngine.Random.Range(0, 6);
			}
			
			
			// An offset between -25 and 25 degrees around the centre of the 60-degree slice.
			// Example: target 2 and offset 10 give 130; with freeSpinRotations 10, degreesToSpin =
			// 3600 + 130 - 0 = 3730.
			float variablePosition = UnityEngine.Random.Range(5f, 55f) - 30;
			float targetRotation = 60 * (cheeseTarget) + (variablePosition);
			
			Debug.Log("CheeseTarget is: " + cheeseTarget);
			Debug.Log("Target id: " + _currentWheel[cheeseTarget].Id);
			
			float degreesToSpin = freeSpinRotations * 360 + targetRotation - Rotationobject.rotation.eulerAngles.z;
			Debug.Log("Start Rotation: " + Rotationobject.rotation.eulerAngles.z);
			Debug.Log("Target rtation; " + (degreesToSpin - Rotationobject.rotation.eulerAngles.z));
			
			
			float timer_ = 0f;
			float timeToSpin = 3f;
			// Runs for a fixed 3 seconds, and InverseLerp clamps, so the last frame evaluates the
			// curve at 1. The angle is set each frame to the curve value times degreesToSpin
			// rather than added to, so the curve alone shapes the slowdown.
			while (timer_ <= timeToSpin) {
				timer_ += Time.deltaTime;

				float normalizedTime = Mathf.InverseLerp(0f, timeToSpin, timer_);
				float rotOnThisTime = (SpinCutoffCurve.Evaluate(normalizedTime) * degreesToSpin);
				
				Quaternion quat_ = Rotationobject.rotation;
				var rot_ = quat_.eulerAngles;
				// Replaces the euler angles read just above, keeping only z, as a negative value.
				rot_ = new Vector3(0f, 0f, -rotOnThisTime);
				
				quat_.eulerAngles = rot_;
				Rotationobject.rotation = quat_;
				yield return null;
			}
			
			AcceptOverlay.Show(_currentWheel[cheeseTarget]);
	        // The slot is emptied at once, so it cannot be landed on again before
	        // WheelQuestionFinished refills it.
	        _currentWheel[cheeseTarget] = null;

            Debug.Log("End rtation; " + (Rotationobject.rotation.eulerAngles.z));
			yield return null;


			// _isSpinning clears one frame after the overlay shows.
			_isSpinning = false;
		} else {
			_isSpinning = false;
		}
	}

	void ResetWheelRotation() {

		Quaternion quat = Rotationobject.rotation;
		var rot = quat.eulerAngles;
		rot = new Vector3(0f, 0f, 0);

		quat.eulerAngles = rot;
		Rotationobject.rotation = quat;
	}
}
