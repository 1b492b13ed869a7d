using System;
using Newtonsoft.Json;
using Think.Common;

namespace Think.Data.Models
{
    /// <summary>
    /// One user's best score in one mini game for the week it was made in, with the user's name and
    /// picture for the ranking list.
    /// </summary>
    public class MiniGameHighscore
    {
        public MiniGameHighscore()
        {
        }

        public Guid MiniGameId { get; set; }
        public Guid UserId { get; set; }
        public int Score { get; set; }
        public DateTime MadeOn { get; set; }
        /// <summary>
        /// Place in the ranking as the server counts it; 0 when not ranked.
        /// </summary>
        public int Rank { get; set; }

        public string FullName { get; set; }
        public string UserName { get; set; }
        public bool IsVerified { get; set; }
        public string ImageUrl { get; set; }

        [JsonIgnore]
        public string ImageUrlFull
        {
            get { return User.GetImageUrlFull(ImageUrl); }
        }

        /// <summary>
        /// Made since this week's Monday (UTC).
        /// </summary>
        [JsonIgnore]
        public bool CurrentWeek
        {
            get { return MadeOn >= DateTimeExtension.LastMonday(DateTime.UtcNow); }
        }

        /// <summary>
        /// Made in the week before this week's Monday.
        /// </summary>
        [JsonIgnore]
        public bool LastWeek
        {
            get
            {
                DateTime monday = DateTimeExtension.LastMonday(DateTime.UtcNow);
                return MadeOn >= monday.AddDays(-7) && MadeOn < monday;
            }
        }
    }
}
