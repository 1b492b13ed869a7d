using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// An entry of the user's notification list. DataString holds the id the type refers to (the
    /// friend or the mini game); ActionTaken records the user's answer to it.
    /// </summary>
    public class NotificationItem
    {
        public enum NotificationItemType
        {
            FriendRequest,
            MinigameOutranked,
            MinigamePoke,
            MiniGameDefault,
            MiniGameChallenge
        }

        public enum NotificationItemAction
        {
            None,
            Accept,
            Reject
        }

        public NotificationItem()
        {
        }

        public Guid Id { get; set; }
        public NotificationItemType Type { get; set; }
        public NotificationItemAction ActionTaken { get; set; }
        public Guid SenderId { get; set; }
        public string Header { get; set; }
        public string Message { get; set; }
        public string DataString { get; set; }
        public DateTime TimeOfCreation { get; set; }
        public string ProfileImageUrl { get; set; }

        [JsonIgnore]
        public string ProfileImageUrlFull
        {
            get { return User.GetImageUrlFull(ProfileImageUrl); }
        }
    }
}
