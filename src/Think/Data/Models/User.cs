using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// A player's account: names, team and kit, squad, season, economy and statistics.
    /// </summary>
    public class User
    {
        public User()
        {
        }

        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string TeamName { get; set; }
        public string Email { get; set; }
        public bool FacebookConnect { get; set; }
        public bool Verified { get; set; }
        public Guid CountryId { get; set; }
        public Guid LanguageId { get; set; }
        public Guid FavoriteClub { get; set; }
        public bool CanCustomizePlayers { get; set; }

        /// <summary>
        /// Comma list of the language ids the user takes questions in.
        /// </summary>
        public string QuestionLanguages { get; set; }

        [JsonIgnore]
        public List<Guid> QuestionLanguagesAsGuids
        {
            get
            {
                return string.IsNullOrEmpty(QuestionLanguages) ? new List<Guid>() : QuestionLanguages.Split(',').Select(x => new Guid(x.Trim())).ToList();
            }
        }

        public string ShirtHome { get; set; }
        public string ShortsHome { get; set; }
        public string ShirtAway { get; set; }
        public string ShortsAway { get; set; }

        public string ImageUrl { get; set; }

        [JsonIgnore]
        public string ImageUrlFull
        {
            get { return GetImageUrlFull(ImageUrl); }
        }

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

        public List<Player> Squad { get; set; }
        public Season CurrentSeason { get; set; }
        public Economy Economy { get; set; }
        public Statistics Statistics { get; set; }

        /// <summary>
        /// Images live on the game server under "image/", where ImageProxy uploads them; an empty
        /// name gives an empty URL.
        /// </summary>
        public static string GetImageUrlFull(string imageUrl)
        {
            return string.IsNullOrEmpty(imageUrl) ? string.Empty : Singleton<ConnectionManager>.Instance.BaseUrl + "/image/" + imageUrl;
        }
    }
}
