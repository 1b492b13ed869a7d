using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list: Initialize builds one row per item from a prefab under the content and lets
/// the caller fill each row. Rows go one per line, or, unless oneColumn, as many across as the
/// content's width holds.
/// </summary>
public class SimpleScroller : SimpleScrollingOnly
{
    private readonly List<GameObject> _rows = new List<GameObject>();

    public Vector2 ContentAnchoredPosition
    {
        get { return content.anchoredPosition; }
    }

    public void SetSpecificPos(float y)
    {
        content.anchoredPosition = new Vector2(content.anchoredPosition.x, y);
    }

    /// <summary>
    /// A null list leaves the scroller empty.
    /// </summary>
    public void Initialize(Action<RectTransform, object, int> setContent, IEnumerable items, GameObject prefab, bool oneColumn, int topDistance = 0, bool startAtZero = true, Action whenDone = null)
    {
        foreach (var row in _rows)
        {
            Destroy(row);
        }
        _rows.Clear();
        Init(startAtZero, topDistance);

        if (items != null)
        {
            Vector2 size = ((RectTransform)prefab.transform).sizeDelta;
            int columns = oneColumn ? 1 : Mathf.Max(1, (int)(content.rect.width / size.x));
            int index = 0;
            foreach (var item in items)
            {
                var row = (RectTransform)Instantiate(prefab, content).transform;
                row.anchoredPosition = new Vector2(index % columns * size.x, -(index / columns) * size.y);
                _rows.Add(row.gameObject);
                setContent(row, item, index);
                index++;
            }
            content.sizeDelta = new Vector2(content.sizeDelta.x, (index + columns - 1) / columns * size.y);
        }

        if (whenDone != null)
            whenDone();
    }
}
