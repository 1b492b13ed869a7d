/*
 * Models one activity record whose type-specific payload travels as a JSON string in ObjectString.
 * Type maps onto the serialized integer TypeEnum. The Object getter chooses a target class from
 * Type and deserializes the payload on first access, caching the result in a field excluded from
 * JSON.
 */
using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    public class Activity
    {
        public Activity()
        {

        }

        [JsonIgnore]
        object _deserializedObject;

        public Guid Id { get; set; }
        public int TypeEnum { get; set; }

        [JsonIgnore]
        public ActivityType Type
        {
            get { return (ActivityType)TypeEnum; }
            set { TypeEnum = (int)value; }
        }
        public Guid UserId { get; set; }
        public Guid ActorId { get; set; }
        public DateTime TimeOfActivity { get; set; }
        public string ObjectString { get; set; }

        /// <summary>
        /// Decodes ObjectString once and then reuses the cached object. The cache is not keyed by
        /// T; Object derives T from Type, so the same T is requested while Type stays unchanged.
        /// </summary>
        T GetObject<T>()
        {
            if (_deserializedObject == null)
            {
                _deserializedObject = JsonConvert.DeserializeObject<T>(ObjectString);
            }

            return (T)_deserializedObject;
        }

        [JsonIgnore]
        public object Object
        {
            get
            {
                switch (Type)
                {
                    case ActivityType.Login:
                        return GetObject<ActivityLogin>();
                    case ActivityType.Match:
                        return GetObject<ActivityMatch>();
                    // Any other Type, including TypeEnum values with no named member, yields no
                    // payload object.
                    default:
                        return null;
                }
            }
        }
    }

    
    /// <summary>
    /// Payload class for login activities, deserialized from ObjectString when Type is Login.
    /// </summary>
    public class ActivityLogin : Activity
    {
        public ActivityLogin()
        {

        }

        public ActivityLogin(string fullName, string imgUrl)
        {
            FullName = fullName;
            ImgUrl = imgUrl;
        }

        public string FullName { get; set; }
        public string ImgUrl { get; set; }
    }
}
