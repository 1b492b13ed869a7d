using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// One member of a user's squad, placed on the court by its Position.
    /// </summary>
    public class Player
    {
        public Player()
        {
        }

        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public Position Position { get; set; }
        public int Squadnumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        [JsonIgnore]
        public string FullName
        {
            get { return (((!string.IsNullOrEmpty(FirstName)) ? FirstName : string.Empty) + " " + ((!string.IsNullOrEmpty(LastName)) ? LastName : string.Empty)).Trim(); }
        }

        [JsonIgnore]
        public string DisplayName
        {
            get { return UserHelper.GetDisplayName(FirstName, LastName); }
        }

        /// <summary>
        /// The tens of the position, e.g. CentralMidfielder (22) gives Midfielder (20).
        /// </summary>
        [JsonIgnore]
        public PlayerType Type
        {
            get { return (PlayerType)((int)Position / 10 * 10); }
        }
    }
}
