using System;
using System.Collections.Generic;
using System.Linq;
using Think.Data.Models;
using UnityEngine;

/// <summary>
/// The notifications tab. Its list mixes notifications with header rows: a row with an empty id
/// whose DataString is one of the HEADERTYPE values is drawn as that header.
/// </summary>
public class ScrollerViewNotifications : BaseView
{
    public const string HEADERTYPE_RECENT = "header_recent";
    public const string HEADERTYPE_OLDER = "header_older";
    public const string HEADERTYPE_EMPTY = "header_empty";

    public SimpleScroller Scroller;
    public GameObject NotificationItemPrefab;

    private DateTime _lastReview;

    /// <summary>
    /// Recent rows are those created since the user last looked, older rows the rest, each part
    /// under its header, newest first; an empty list shows the empty header.
    /// </summary>
    public override void UpdateView(Guid? id = null)
    {
        Singleton<NotificationItemManager>.Instance.RefreshData(success =>
        {
            _lastReview = Singleton<NotificationItemManager>.Instance.LastReview;
            var items = Singleton<NotificationItemManager>.Instance.NotificationItems.OrderByDescending(x => x.TimeOfCreation).ToList();
            var recent = items.FindAll(x => x.TimeOfCreation.ToUniversalTime() > _lastReview.ToUniversalTime());
            var older = items.FindAll(x => !recent.Contains(x));

            var rows = new List<NotificationItem>();
            if (recent.Count > 0)
            {
                rows.Add(new NotificationItem() { DataString = HEADERTYPE_RECENT });
                rows.AddRange(recent);
            }
            if (older.Count > 0)
            {
                rows.Add(new NotificationItem() { DataString = HEADERTYPE_OLDER });
                rows.AddRange(older);
            }
            if (rows.Count == 0)
                rows.Add(new NotificationItem() { DataString = HEADERTYPE_EMPTY });

            Scroller.Initialize(SetNotificationRow, rows, NotificationItemPrefab, true);
            Singleton<NotificationItemManager>.Instance.SetReviewed();
            base.UpdateView(id);
        });
    }

    void SetNotificationRow(RectTransform rectTransform, object obj, int index)
    {
        rectTransform.GetComponent<NotificationItemUI>().Init(obj as NotificationItem, _lastReview, index);
    }
}
