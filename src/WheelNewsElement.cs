/*
 * Fills a news row with an item's author name, username, short relative publish time and title,
 * and keeps the item together with a callback. A click hands the item's URL to that callback;
 * before Init or without a callback it does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Think.Data.Models;

public class WheelNewsElement : MonoBehaviour
{
    public RawImage Image;

    public Text Author;
    public Text AuthorId;
    public Text Time;
    public Text Content;

    private Action<string> _onClickAction;
    private NewsItem _currentItem;

    public void Init(NewsItem item, Action<string> onClickAction)
    {
        _currentItem = item;

        Author.text = item.AuthorName;
        AuthorId.text = item.AuthorUsername;
        Time.text = Singleton<LanguageManager>.Instance.FormatTimeIntervalShort(item.PublishedOn);
        Content.text = item.Title;

        _onClickAction = onClickAction;
    }

    public void OnClick()
    {
        if (_onClickAction != null)
        {
            _onClickAction(_currentItem.Url);
        }
    }
}
