using System;
using System.Collections.Generic;

namespace Think.Data.Models
{
    /// <summary>
    /// A news story on the news wheel: its article and author, the wheel slice's topic and colours,
    /// whether answering it counts toward the next level, and its question.
    /// </summary>
    public class NewsItem
    {
        public NewsItem()
        {
        }

        public Guid Id { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string AuthorName { get; set; }
        public string AuthorUsername { get; set; }
        public DateTime PublishedOn { get; set; }
        public string Topic { get; set; }
        public string FontColor { get; set; }
        public string BackgroundColor { get; set; }
        public bool IsLevelQuestion { get; set; }

        public string QuestionText { get; set; }
        public string CorrectAnswer { get; set; }
        public List<string> WrongAnswers { get; set; }
    }
}
