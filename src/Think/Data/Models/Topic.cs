using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// A topic users can follow, with its colours, header image and content.
    /// </summary>
    public class Topic
    {
        public Topic()
        {
        }

        public Guid Id { get; set; }
        public string Title { get; set; }
        public string ForgroundColor { get; set; }
        public string BackgroundColor { get; set; }
        public string ImageURL { get; set; }

        [JsonIgnore]
        public string ImageURLFull
        {
            get { return User.GetImageUrlFull(ImageURL); }
        }

        public List<TopicContent> Content { get; set; }
    }
}
