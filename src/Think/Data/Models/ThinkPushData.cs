/*
 * Defines a push notification payload that Newtonsoft.Json serializes under short names such as
 * "T" and "MR" instead of the property names. The nullable CategoryId and MiniGameId can be left
 * unset. RecievedInAppAtStartup carries JsonIgnore, so it never goes into the JSON and keeps its
 * default after deserialization.
 */
using System;
using Newtonsoft.Json;

public class ThinkPushNotification {
}

namespace Think.Data.Models
{
    public class ThinkPushData
    {
        [JsonProperty(PropertyName = "Id")]
        public Guid Id { get; set; } //The id of the notification
        [JsonProperty(PropertyName = "T")]
        public ThinkPushDataType DataType { get; set; }

        [JsonIgnore]
        public bool RecievedInAppAtStartup { get; set; }

        [JsonProperty(PropertyName = "D")]
        public Device Device { get; set; }
        [JsonProperty(PropertyName = "MR")]
        public MatchRequest MatchRequest { get; set; }
        [JsonProperty(PropertyName = "C")]
        public Guid? CategoryId { get; set; }
        [JsonProperty(PropertyName = "NI")]
        public NotificationItem NotificationItem { get; set; }

        [JsonProperty(PropertyName = "MG")]
        public Guid? MiniGameId { get; set; }
    }
}
