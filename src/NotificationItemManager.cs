using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Think.Data.Models;

/// <summary>
/// Keeps the in-app notification items (fetching those created since the last fetch), the actions
/// taken on them, and whether any came after the user last looked at the list (the footer's dot).
/// Also sets up push: registers the device after sign-in and keeps the local notification
/// scheduler and receiver.
/// </summary>
public class NotificationItemManager : Singleton<NotificationItemManager>
{
    private const string ITEMS_KEY = "saved_notification_items";
    private const string LAST_FETCHED_KEY = "notification_items_last_fetched";
    private const string LAST_REVIEW_KEY = "notification_items_last_review";

    public static bool HasNewNotifications;
    public static event Action<bool> OnHasNewNotificationsChanged;

    public List<NotificationItem> NotificationItems = new List<NotificationItem>();

    /// <summary>
    /// When the user last looked at the notification list.
    /// </summary>
    public DateTime LastReview { get; private set; }

    public LocalPushScheduler LocalPushScheduler { get; private set; }
    public LocalPushReciever LocalPushReciever { get; private set; }

    private PushRegistrationHandler _pushRegistration;

    protected override void Awake()
    {
        base.Awake();
        NotificationItems = StorageManager.Load<List<NotificationItem>>(ITEMS_KEY) ?? new List<NotificationItem>();
        LastReview = StorageManager.Load<DateTime>(LAST_REVIEW_KEY);

        _pushRegistration = new PushRegistrationHandler();
        LocalPushScheduler = new LocalPushScheduler();
        LocalPushReciever = new LocalPushReciever();

        AppStateManager.ManagersHaveData += OnManagersHaveData;
        AuthenticationManager.LoggedIn += OnLoggedIn;
        AuthenticationManager.LoggedOut += OnLoggedOut;
        if (Singleton<AuthenticationManager>.Instance.IsLoggedIn)
            OnLoggedIn();
    }

    void OnDestroy()
    {
        AppStateManager.ManagersHaveData -= OnManagersHaveData;
        AuthenticationManager.LoggedIn -= OnLoggedIn;
        AuthenticationManager.LoggedOut -= OnLoggedOut;
    }

    private void OnManagersHaveData(bool hasData)
    {
        RefreshData();
    }

    private void OnLoggedIn()
    {
        _pushRegistration.Register(null);
    }

    private void OnLoggedOut()
    {
        _pushRegistration.ClearPushRegistration();
    }

    /// <summary>
    /// Fetches the items created since the last fetch; a fetched item replaces the one held with
    /// the same id.
    /// </summary>
    public void RefreshData(Action<bool> onDone = null)
    {
        DateTime? lastFetched = StorageManager.Load<DateTime?>(LAST_FETCHED_KEY);
        DateTime fetchStart = DateTime.UtcNow;
        NotificationItemProxy.GetNotificationItems(lastFetched).ContinueWith(t =>
        {
            bool success = t.Status == TaskStatus.RanToCompletion && t.Result != null;
            if (success)
            {
                foreach (var item in t.Result)
                {
                    NotificationItems.RemoveAll(x => x.Id == item.Id);
                    NotificationItems.Add(item);
                }
                StorageManager.Save(ITEMS_KEY, NotificationItems);
                StorageManager.Save<DateTime?>(LAST_FETCHED_KEY, fetchStart);

                SetHasNewNotifications(NotificationItems.Exists(x => x.TimeOfCreation.ToUniversalTime() > LastReview.ToUniversalTime()));
            }

            if (onDone != null)
                onDone(success);
        });
    }

    /// <summary>
    /// Keeps a changed item (such as the action taken on it) in place of the one held.
    /// </summary>
    public void UpdateNotificationItem(NotificationItem item)
    {
        NotificationItems[NotificationItems.FindIndex(x => x.Id == item.Id)] = item;
        StorageManager.Save(ITEMS_KEY, NotificationItems);
    }

    /// <summary>
    /// The user has looked at the list: every item held counts as seen.
    /// </summary>
    public void SetReviewed()
    {
        LastReview = DateTime.UtcNow;
        StorageManager.Save(LAST_REVIEW_KEY, LastReview);
        SetHasNewNotifications(false);
    }

    private void SetHasNewNotifications(bool hasNew)
    {
        HasNewNotifications = hasNew;
        if (OnHasNewNotificationsChanged != null)
            OnHasNewNotificationsChanged(hasNew);
    }
}
