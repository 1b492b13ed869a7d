using System;
using Think.Data.Models;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a topic page's content list; a tap opens the quiz or mini game it shows.
/// </summary>
public class TopicQuizListObject : MonoBehaviour
{
    public Text TitleText;
    public Text DescriptionText;
    public RawImage Icon;

    private TopicContent _content;

    public void Init(TopicContent content)
    {
        _content = content;

        TitleText.text = content.Title.ToUpper();
        DescriptionText.text = content.Description;
        Icon.texture = Singleton<ImageManager>.Instance.placeholderTexture;
        Singleton<ImageManager>.Instance.GetImageStaqndard(content.IconURL, Icon, null);
    }

    /// <summary>
    /// Mini games open their entry page; quizzes open the category page, which fetches the whole
    /// category first.
    /// </summary>
    public void OnClick()
    {
        if (_content.ContentType.StartsWith("MiniGame_", StringComparison.Ordinal))
        {
            Singleton<PageController>.Instance.ShowMiniGameEntryPage(_content.ContentId, false);
        }
        else
        {
            Singleton<PageController>.Instance.ShowCategoryPage(new Category() { Id = _content.ContentId, LanguageId = _content.LanguageId, Title = _content.Title, IsShell = true }, false);
        }
    }
}
