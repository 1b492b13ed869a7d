using System;

namespace Think.Data.Models
{
    /// <summary>
    /// The user's answer to one news item; answered items leave the wheel.
    /// </summary>
    public class NewsItemAnswer
    {
        public NewsItemAnswer()
        {
        }

        public Guid NewsItemId { get; set; }
        public bool Answered { get; set; }
        public bool WasCorrect { get; set; }
    }
}
