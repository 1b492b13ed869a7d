namespace Think.Data.Models
{
    /// <summary>
    /// The user's progress in the news game: level, right answers toward the next level (three
    /// make a level), the spare heart and how many level items the wheel holds.
    /// </summary>
    public class NewsGameUserObject
    {
        public NewsGameUserObject()
        {
        }

        public int Level { get; set; }
        public int CurrentCorrectAnswerCount { get; set; }
        public bool HasActiveHeart { get; set; }
        public int NumberOfLevelItemsInWheel { get; set; }
    }
}
