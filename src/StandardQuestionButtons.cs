/*
 * Drives the answer buttons of a quiz question in one of two layouts: text buttons for up to 8
 * options, or image buttons for up to 4. Each SetButtons overload stores the options, the correct
 * answer and a callback, fills the buttons and hides the other layout. AnswerClick then marks a
 * wrong pick, reveals the correct button through ShowCorrectAnswer and reports whether the pick
 * was right. The _imageButtons flag, set by SetButtons, decides which lists the four-argument
 * SetButton writes to, so a SetButtons call must come before any click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StandardQuestionButtons : MonoBehaviour
{
    public int ButtonFullHeight;
    public int ButtonFullWidth;
    public Color ButtonColorA;
    public Color ButtonColorB;
    public Color ButtonColorCorrectAnswer;
    public Color ButtonColorWrongAnswer;

    public Color TextColorUnanswered;
    public Color TextColorAnswered;

    /// <summary>
    /// Parallel lists indexed by option position: SetButton uses the same index for
    /// ButtonBackgrounds and ButtonTexts as the loop uses for ButtonObjects, so each list needs an
    /// entry for every object.
    /// </summary>
    public List<RectTransform> ButtonObjects;
    public List<Image> ButtonBackgrounds;
    public List<Text> ButtonTexts;

    /// <summary>
    /// The parents are shown or hidden as a group, while the other four lists are indexed in
    /// parallel per option, like the text-button lists.
    /// </summary>
    public List<RectTransform> ImageButtonParents;
    public List<RectTransform> ImageButtonObjects;
    public List<Image> ImageButtonBackgrounds;
    public List<Text> ImageButtonTexts;
    public List<RawImage> ImageButtonImages;

    /// <summary>
    /// Cleared after its first call in AnswerClick, so a question reports its result only once.
    /// </summary>
    private Action<bool> _currentAnswerAction;
    private List<string> _currentOptions = new List<string>();
    private List<string> _currentOptionsURLs = new List<string>();
    private string _currentCorrect = string.Empty;
    private bool _imageButtons;
    /// <summary>
    /// Blocks further clicks once set, and ShowCorrectAnswer sets it too, so revealing the answer
    /// also locks the buttons.
    /// </summary>
    private bool _didAnswer;

    public int TestVar = 1;

    public void SetUp(Color buttonColorA, Color buttonColorB, Color buttonColorCorrectAnswer, Color buttonColorWrongAnswer, Color textColorUnanswered, Color textColorAnswered)
    {
        ButtonColorA = buttonColorA;
        ButtonColorB = buttonColorB;
        ButtonColorCorrectAnswer = buttonColorCorrectAnswer;
        ButtonColorWrongAnswer = buttonColorWrongAnswer;
        TextColorUnanswered = textColorUnanswered;
        TextColorAnswered = textColorAnswered;
    }

    /// <summary>
    /// Each shown option reads _currentOptionsURLs at the same index, so images needs at least as
    /// many entries as the options that are shown.
    /// </summary>
    public void SetButtons(List<string> options, string correct, Action<bool> answerAction, List<string> images)
    {
        _imageButtons = true;
        _didAnswer = false;

        _currentOptions = options;
        _currentOptionsURLs = images;
        // More than 4 options are cut to the first 4; if that drops the correct answer, it
        // replaces the fourth, picture too, so a right pick still exists.
        if(_currentOptions.Count > 4)
        {
            DebugManager.LogWarning("Question has more than 4 answer possibilities (with images) !");
            _currentOptions = _currentOptions.Take(4).ToList();
            if(!_currentOptions.Contains(correct))
            {
                _currentOptions.RemoveAt(3);
                _currentOptions.Add(correct);
                _currentOptionsURLs = images.Take(3).ToList();
                // The picture follows the correct answer from its old index. For example, with 6
                // options and the correct one at index 5, the slots become options 0, 1, 2 and 5,
                // and the pictures become images 0, 1, 2 and 5. If images is too short, this
                // yields null, and SetButton then hides that picture.
                _currentOptionsURLs.Add(images.ElementAtOrDefault(options.IndexOf(correct)));
            }
        }
        _currentCorrect = correct;
        _currentAnswerAction = answerAction;

        Debug.Log("Correct is: " + correct);

		foreach (RectTransform parent in ImageButtonParents)
		{
			parent.gameObject.SetActive(true);
		}

		for (int i = 0; i < ImageButtonObjects.Count; i++)
        {
            if (_currentOptions.Count > i)
            {
                ImageButtonObjects[i].gameObject.SetActive(true);
                // Image buttons always get a white background; ButtonColorA and ButtonColorB apply
                // only to text buttons.
                SetButton(i, Color.white, TextColorUnanswered, _currentOptions[i], _currentOptionsURLs[i]);
            }
            else
            {
                ImageButtonObjects[i].gameObject.SetActive(false);
            }
        }

        // Hide other
        foreach(var b in ButtonObjects)
        {
            b.gameObject.SetActive(false);
        }
	}

	public void SetButtons(List<string> options, string correct, Action<bool> answerAction)
    {
        _imageButtons = false;
        _didAnswer = false;

        // Sanity check
        _currentOptions = options;
        if(_currentOptions.Count > 8)
        {
            DebugManager.LogWarning("Question has more than 8 answer possibilities !");
            _currentOptions = _currentOptions.Take(8).ToList();
            // As in the image overload, the correct answer replaces the last kept option, here the
            // eighth.
            if(!_currentOptions.Contains(correct))
            {
                _currentOptions.RemoveAt(7);
                _currentOptions.Add(correct);
            }
        }
        _currentCorrect = correct;
        _currentAnswerAction = answerAction;

        Debug.Log("Correct is: " + correct);
		// Four or fewer options are stacked in one column at full width; more are laid out in two
		// half-width columns.
		bool fourOrLess = _currentOptions.Count <= 4;
		for (int i = 0; i < ButtonObjects.Count; i++)
        {
            if (_currentOptions.Count > i)
            {
                ButtonObjects[i].gameObject.SetActive(true);
				if (fourOrLess)
				{ // alternating a,b,a,b ...
					SetButton(i, i % 2 == 0 ? ButtonColorA : ButtonColorB, TextColorUnanswered, _currentOptions[i]);
				}
				else
				{ // checkerboard rows a,b b,a a,b ...
					// Worked case: i=0 gives pair 0 (even) and column 0, so A; i=1 gives B; i=2
					// gives pair 1 (odd) and column 0, so B; i=3 gives A.
					int pair = i / 2;
					bool odd = pair % 2 != 0;
					bool off = i % 2 != 0;
					SetButton(i, off == odd ? ButtonColorA : ButtonColorB, TextColorUnanswered, _currentOptions[i]);
				}
                if (fourOrLess)
                {
                    ButtonObjects[i].sizeDelta = new Vector2(ButtonFullWidth, ButtonFullHeight);
                }
                else
                {
                    ButtonObjects[i].sizeDelta = new Vector2(ButtonFullWidth / 2, ButtonFullHeight);
                }
                if (fourOrLess)
                {
                    // For example, with ButtonFullHeight 100, the button at index 2 sits at y =
                    // 200.
                    ButtonObjects[i].anchoredPosition = new Vector2(0, i * ButtonFullHeight);
                }
                else
                {
                    // For example, with width 400, height 100 and i=5, x = 1 * 200 = 200 and y = 2
                    // * 100 = 200, so the button is in the right column of the third row.
                    ButtonObjects[i].anchoredPosition = new Vector2((i % 2) * (ButtonFullWidth / 2), (i / 2) * ButtonFullHeight);
                }
            }
            else
            {
                ButtonObjects[i].gameObject.SetActive(false);
            }
        }

        // Hide other
        foreach(var b in ImageButtonObjects)
        {
            b.gameObject.SetActive(false);
        }

        foreach (var parent in ImageButtonParents)
        {
            parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The index is the option position. Only a wrong pick is coloured here; a correct pick gets
    /// the correct-answer colour from ShowCorrectAnswer.
    /// </summary>
    public void AnswerClick(int index)
    {
        if (!_didAnswer)
        {
            _didAnswer = true;
            if (_currentOptions[index] != _currentCorrect)
            {
                SetButton(index, ButtonColorWrongAnswer, TextColorAnswered, _currentOptions[index]);
            }
            ShowCorrectAnswer();
            if (_currentAnswerAction != null)
            {
                _currentAnswerAction(_currentOptions[index] == _currentCorrect);
                _currentAnswerAction = null;
            }
        }
    }

    /// <summary>
    /// When called directly, it sets _didAnswer, so later clicks do nothing and the stored callback
    /// is never invoked.
    /// </summary>
    public void ShowCorrectAnswer()
    {
        _didAnswer = true;
        int buttonWithAnswer = _currentOptions.IndexOf(_currentCorrect);
        SetButton(buttonWithAnswer, ButtonColorCorrectAnswer, TextColorAnswered, _currentOptions[buttonWithAnswer]);
    }

    /// <summary>
    /// Called from AnswerClick and ShowCorrectAnswer for recolouring; it changes only the
    /// background, text colour and text, never the pictures.
    /// </summary>
    private void SetButton(int buttonIndex, Color backgroundColor, Color textColor, string text)
    {
        // Colors
        if (!_imageButtons)
        {
            ButtonBackgrounds[buttonIndex].color = backgroundColor;
            ButtonTexts[buttonIndex].color = textColor;
            ButtonTexts[buttonIndex].text = text.ToUpper();
        }
        else
        {
            ImageButtonBackgrounds[buttonIndex].color = backgroundColor;
            ImageButtonTexts[buttonIndex].color = textColor;
            ImageButtonTexts[buttonIndex].text = text.ToUpper();
        }
    }

    private void SetButton(int buttonIndex, Color backgroundColor, Color textColor, string text, string image)
    {
        // Colors
        ImageButtonBackgrounds[buttonIndex].color = backgroundColor;
        ImageButtonTexts[buttonIndex].color = textColor;
        ImageButtonTexts[buttonIndex].text = text.ToUpper();
        
        if(!string.IsNullOrEmpty(image))
        {
            // The old texture is cleared first, so the previous question's picture does not show
            // while the new one loads.
            ImageButtonImages[buttonIndex].texture = null;
            Singleton<ImageManager>.Instance.GetImageStaqndard(image, Think.Data.Models.ImageSetting.None, (bool success, Texture2D tex) =>
            {
                // The load callback may arrive late. It applies the texture only if that slot
                // still holds the same URL, so an earlier question's picture cannot overwrite the
                // current one.
                if (_currentOptionsURLs != null && _currentOptionsURLs.Count > buttonIndex && _currentOptionsURLs[buttonIndex] == image)
                {
                    ImageButtonImages[buttonIndex].texture = tex;
                }
            });
            ImageButtonImages[buttonIndex].gameObject.SetActive(true);
        }
        else
        {
            ImageButtonImages[buttonIndex].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds options "1" to count, picks the correct one with Random.Range, whose int upper bound
    /// is exclusive so any index from 0 to count-1 can be chosen, and runs the text layout.
    /// </summary>
    private void TestButtons(int count)
    {
        List<string> options = new List<string>();

        for (int i = 0; i < count; i++)
        {
            options.Add((i + 1).ToString());
        }

        SetButtons(options, options[UnityEngine.Random.Range(0, options.Count)], (bool correct) =>
        {
            Debug.Log("Answered correct: " + correct);
        });
    }
}
