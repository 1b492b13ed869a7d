using System;

namespace Think.Data.Models
{
    /// <summary>
    /// A topic in the browsable tree shown when picking topics; top topics have no parent.
    /// </summary>
    public class BrowsableTopic
    {
        public BrowsableTopic()
        {
        }

        public Guid TopicId { get; set; }
        public string TopicName { get; set; }
        /// <summary>
        /// Guid.Empty for a top topic.
        /// </summary>
        public Guid ParentId { get; set; }
        /// <summary>
        /// Counted on the client by PickTopicsPage.
        /// </summary>
        public int FollowedChildrenCount { get; set; }
    }
}
