using System;

namespace Think.Data.Models
{
    /// <summary>
    /// How a friend answered a news item, shown against the user's own answer.
    /// </summary>
    public class NewsItemFriendAnswer
    {
        public NewsItemFriendAnswer()
        {
        }

        public Guid NewsItemId { get; set; }
        public Guid FriendId { get; set; }
        public bool WasCorrect { get; set; }
        /// <summary>
        /// The friend's news-game level.
        /// </summary>
        public int UserCurrentlevel { get; set; }
    }
}
