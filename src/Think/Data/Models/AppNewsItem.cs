using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// An announcement shown as a card on the home list in its language. Action is what a tap does,
    /// e.g. "search:quiz name".
    /// </summary>
    public class AppNewsItem
    {
        public AppNewsItem()
        {
        }

        public Guid LanguageId { get; set; }
        public DateTime PublishedOn { get; set; }
        public string Headline { get; set; }
        public string Content { get; set; }
        public string Action { get; set; }
        public string ImageUrl { get; set; }

        [JsonIgnore]
        public string ImageUrlFull
        {
            get { return User.GetImageUrlFull(ImageUrl); }
        }
    }
}
