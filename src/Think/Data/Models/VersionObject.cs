using System;

namespace Think.Data.Models
{
    /// <summary>
    /// The version of one kind of cached data. The client sends the one it holds; the server answers
    /// with the current one and whether to merge, override or keep the data.
    /// </summary>
    public class VersionObject
    {
        public VersionObject()
        {
        }

        /// <summary>
        /// The data handler's versionObjectType, e.g. which list this versions.
        /// </summary>
        public string ObjectType { get; set; }
        /// <summary>
        /// Set for data kept per id (VersionControlledData's associatedId).
        /// </summary>
        public Guid AssociatedId { get; set; }
        public VersionObjectType VersionType { get; set; }
        public DateTime UpdateTimeStamp { get; set; }
        public DateTime OverrideTimeStamp { get; set; }
    }
}
