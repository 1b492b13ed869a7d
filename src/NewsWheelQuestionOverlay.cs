using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the question of the news item the wheel picked: shows the news item (a tap opens its link)
/// and its answers in random order; an answer is recorded and handed back to the wheel.
/// </summary>
public class NewsWheelQuestionOverlay : MonoBehaviour
{
    public WheelNewsElement NewsElement;
    public Text QuestionText;
    public GameObject[] AnswerButtons;
    public Text[] AnswerTexts;

    NewsItem _currentItem;
    List<string> _answers = new List<string>();

    public void ShowWithQuestion(NewsItem item)
    {
        _currentItem = item;
        gameObject.SetActive(true);

        NewsElement.Init(item, url => Singleton<ThinkWebView>.Instance.OpenURL(url));
        QuestionText.text = item.QuestionText;

        _answers = item.WrongAnswers.Concat(new[] { item.CorrectAnswer }).OrderBy(x => Random.value).ToList();
        for (int i = 0; i < AnswerButtons.Length; i++)
        {
            AnswerButtons[i].SetActive(i < _answers.Count);
            AnswerTexts[i].text = i < _answers.Count ? _answers[i] : string.Empty;
        }
    }

    public void AnswerClick(int index)
    {
        bool wasCorrect = _answers[index] == _currentItem.CorrectAnswer;
        Singleton<NewsItemManager>.Instance.AnswerNewsItem(_currentItem, wasCorrect);
        gameObject.SetActive(false);
        FindObjectOfType<NewsWheelGame>().WheelQuestionFinished(wasCorrect, _currentItem);
    }
}
