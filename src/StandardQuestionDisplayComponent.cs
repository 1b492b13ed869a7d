/*
 * Shows a question's text, either alone or beside an image, and then replaces it with a localized
 * correct or wrong message. SetUp stores the margins and maximum width that SetImageDimensions
 * uses, so it must run before an image question is shown. ShowCorrectWrong picks its position from
 * whichever question text is filled, then clears both texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class StandardQuestionDisplayComponent : MonoBehaviour
{
    public Text Questiontext;
    public RectTransform QuestionArea;
    public RawImage QuestionImage;
    public Text QuestionImageText;
    public Text CorrectWrongText;
    int _topMargin;
    int _botMargin;
    int _maxWidth;

    public void SetUp(int topMargin, int botMargin, int maxWidth, Color textColor)
    {
        _topMargin = topMargin;
        _botMargin = botMargin;
        _maxWidth = maxWidth;
        Questiontext.color = textColor;
        QuestionImageText.color = textColor;
        CorrectWrongText.color = textColor;
    }

    public void SetQuestionText(string text, Texture2D image = null)
    {
        CorrectWrongText.text = string.Empty;
        // Clearing both texts and hiding the image first ensures that only one of the two layouts
        // shows content.
        ClearQuestionText();
        if (image == null)
        {
            Questiontext.text = text;
        }
        else
        {
            QuestionImageText.text = text;
            QuestionImage.texture = image;
            QuestionImage.gameObject.SetActive(true);
            SetImageDimensions(image.height, image.width);
        }
    }

    public void ShowCorrectWrong(bool correct)
    {
        // The message comes from the language strings under the keys __CORRECT or __WRONG and is
        // upper-cased.
        string txt = Singleton<LanguageManager>.Instance.GetString(correct ? "__CORRECT" : "__WRONG").ToUpper();
        CorrectWrongText.text = txt;
        // Move correct wrong to right place
        if(string.IsNullOrEmpty(QuestionImageText.text))
        {
            // Regular Question
            CorrectWrongText.transform.position = Questiontext.transform.position;
        }
        else
        {
            // Image question
            CorrectWrongText.transform.position = QuestionImageText.transform.position;
        }
        // Cleared only after positioning, because the position choice reads QuestionImageText.
        Questiontext.text = string.Empty;
        QuestionImageText.text = string.Empty;
    }

    public void Clear()
    {
        CorrectWrongText.text = string.Empty;
        Questiontext.text = string.Empty;
        QuestionImageText.text = string.Empty;
        QuestionImage.texture = null;
        QuestionImage.gameObject.SetActive(false);
    }

    private void ClearQuestionText()
    {
        if (Questiontext != null)
        {
            Questiontext.text = string.Empty;
        }
        if (QuestionImageText != null)
        {
            QuestionImageText.text = string.Empty;
        }
        if (QuestionImage != null)
        {
            QuestionImage.texture = null;
            QuestionImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fits the image height to the area minus its margins and keeps the aspect ratio for the
    /// width, then shrinks both if the width exceeds the maximum. For example, an area 500 high
    /// with margins 50 and 50 gives 400, and a texture 200 high by 300 wide gives width 600. With a
    /// maximum of 450, the scale is 0.75, so the size becomes 450 by 300.
    /// </summary>
    private void SetImageDimensions(int textureHeight, int textureWidth)
    {
        float areaHeight = QuestionArea.rect.height;
        float areaTopMargin = _topMargin;
        float areaBotMargin = _botMargin;
        float areaHeightWithMargin = areaHeight - areaTopMargin - areaBotMargin;
        // Calculate image size
        float imageWidth = (areaHeightWithMargin / textureHeight) * textureWidth;
        float maxWidth = _maxWidth;
        if (imageWidth > maxWidth)
        {
            float downscale = maxWidth / imageWidth;
            imageWidth = maxWidth;
            areaHeightWithMargin *= downscale;
        }
        // Set new
        QuestionImage.rectTransform.sizeDelta = new Vector2(imageWidth, areaHeightWithMargin);
    }
}
