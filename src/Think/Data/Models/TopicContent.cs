using System;

namespace Think.Data.Models
{
    /// <summary>
    /// One piece of content listed under a topic: a quiz (Category) or a mini game, described as
    /// its ITopicContent gives it.
    /// </summary>
    public class TopicContent
    {
        public TopicContent()
        {
        }

        /// <summary>
        /// Id of the Topic this content belongs to.
        /// </summary>
        public Guid TopcId { get; set; }
        /// <summary>
        /// The content's GetContentType(), e.g. "MiniGame_QUICKIE".
        /// </summary>
        public string ContentType { get; set; }
        public Guid ContentId { get; set; }
        public Guid LanguageId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string IconURL { get; set; }
    }
}
