using System;

namespace Think.Data.Models
{
    /// <summary>
    /// The object of a Match activity: the category the match was played in.
    /// </summary>
    public class ActivityMatch : Activity
    {
        public ActivityMatch()
        {
        }

        public Guid CategoryId { get; set; }
    }
}
