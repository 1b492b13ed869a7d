/*
 * Quiz category model holding display, authoring, rating, location and scheduling data, which it
 * serves to search, topic-content and quiz consumers through the methods near the end. Several
 * values are stored in a serializable form and read through computed wrappers: enums as ints,
 * tagline translations as a JSON string, topic ids as a comma-separated string, and images as
 * relative paths joined onto fixed storage base paths. Match win, loss and draw counts are not
 * serialized and get values only when SetTrackerData copies them from a MatchTracker.
 */
using System;
using System.Collections.Generic;
using Think.Common;
using Newtonsoft.Json;
using System.Linq;
using Think.Data.Interfaces;


namespace Think.Data.Models
{
    public class Category : ISearchObject, ITopicContent, IQuiz
    {
        /// <summary>
        /// Put in front of the Id text by GetContentId, so content ids read as this prefix followed
        /// by the Guid.
        /// </summary>
        public const string CONTENT_ID_PREFIX = "_CATEGORY_";
        
		/// <summary>
		/// Typed view over QuizType, which is the int that is stored; an int naming no enum member
		/// still round-trips through the cast.
		/// </summary>
		public QuizType QuizTypeEnum 
        {
            get { return (QuizType)QuizType; }
            set { QuizType = (int)value; }
        }
        public int QuizType { get; set; }
        
        public QuizContentType QuizContentTypeEnum
        {
            get { return (QuizContentType)QuizContentType; }
            set { QuizContentType = (int)value; }
        }
        public int QuizContentType { get; set; }

        /// <summary>
        /// Stays at DateTime.MinValue until SetDataExpirationDate sets it to 24 hours after the
        /// local current time.
        /// </summary>
        public DateTime DataExpirationDate = DateTime.MinValue;

        private Dictionary<string, string> _blueprintData = new Dictionary<string, string>();
        private Dictionary<Guid, List<string>> _referencedFriends = new Dictionary<Guid, List<string>>();
        private List<string> _internalReferencedFriends = new List<string>();
        
        [SearchIndexValue]
        public Guid Id { get; set; }
        public Guid? MiniGameId { get; set; }

        [SearchIndexValue]
        public Guid LanguageId { get; set; }

        [SearchIndexValue]
        public string Title { get; set; }
        
        [SearchIndexValue]
        public string Tagline { get; set; }
        
		/// <summary>
		/// Each get deserializes TaglineTranslations again, so edits to the returned dictionary are
		/// lost unless it is assigned back; setting null or an empty dictionary stores an empty
		/// string, which reads back as an empty dictionary.
		/// </summary>
		[JsonIgnore]
        public Dictionary<Guid, string> TaglineTranslationsAsDictionary {
			get
			{
			    return (!String.IsNullOrEmpty(TaglineTranslations))
			        ? JsonConvert.DeserializeObject<Dictionary<Guid, string>>(TaglineTranslations)
			        : new Dictionary<Guid,string>();
			}
			set
			{
				TaglineTranslations = (value != null && value.Count > 0)
					? JsonConvert.SerializeObject(value)
					: String.Empty;
			}
		}
		public string TaglineTranslations { get; set; }
        
        public string Description { get; set; }

        public string PartnerType { get; set; }

        public bool Verified { get; set; }

        [SearchIndexValue]
        public string Color { get; set; }

        public int Order { get; set; }
        
        public bool Active { get; set; }

        public bool Archived { get; set; }

        public int Questions { get; set; }

        public int Plays { get; set; }
        
        public int Likes { get; set; }

        /// <summary>
        /// RatingsTotal divided by RatingsCount, e.g. 7 over 2 gives 3.5; with no ratings it
        /// returns 0 instead of dividing by zero.
        /// </summary>
        public double Rating
        {
            get {
                if (RatingsCount > 0)
                    return (double)RatingsTotal/RatingsCount;
                return 0;
            }
        }

        public int RatingsTotal { get; set; }
        public int RatingsCount { get; set; }
        
        [SearchIndexValue]
        public string Author { get; set; }

        [SearchIndexValue]
        public string AuthorTeam { get; set; }
        
        /// <summary>
        /// Never null: an empty AuthorTeam yields just "@", otherwise "@" followed by the
        /// simplified team name.
        /// </summary>
        public string AuthorUserName
        {
            get {
                return "@" + (string.IsNullOrEmpty(AuthorTeam) ? string.Empty : AuthorTeam.Simplify());
            }
        }

        public Guid AuthorId { get; set; }

        public string ImageURL { get; set; }

        /// <summary>
        /// An empty ImageURL gives an empty string rather than a bare base path; IconURLFull
        /// follows the same rule with a different base.
        /// </summary>
        [JsonIgnore]
        public string ImageURLFull
        {
            get {
                return string.IsNullOrEmpty(ImageURL) 
                    ? string.Empty 
                    : "https://pelbenix.blob.core.windows.net/quiz-backgrounds/" + ImageURL;
            }
        }

        // Author Profile Image
        public string AuthorImageURL { get; set; }

        [SearchIndexValue]
        public string IconURL { get; set; }

        [JsonIgnore]
        public string IconURLFull
        {
            get {
                return string.IsNullOrEmpty(IconURL) 
                    ? string.Empty 
                    : "https://pelbenix.blob.core.windows.net/" + IconURL;
            }
        }
        
        public DateTime TimeOfCreation { get; set; }

        public string UserSearchTags { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public string Subject { get; set; }


        /// <summary>
        /// True only for an exact, case-sensitive match with one of two fixed author names.
        /// </summary>
        public bool IsAuthorPelbenix
        {
            get {
                return Author == "Think To Score" || Author == "Pelbenix";
            }
        }


        public double GeoLatitude { get; set; }

        public double GeoLongitude { get; set; }


        public DateTime ExpirationDate { get; set; }


        public bool IsShell = false;

        /// <summary>
        /// Splits on commas without trimming, so "quiz, sport" yields "quiz" and " sport"; a null
        /// or empty string gives an empty list.
        /// </summary>
        public List<string> GetUserSearchTagsAsList()
        {
            List<string> theList = new List<string>();
            if (!String.IsNullOrEmpty(UserSearchTags))
            {
                string[] words = UserSearchTags.Split(',');
                if (words != null)
                {
                    foreach (string s in words)
                        theList.Add(s);
                }
            }

            return theList;
        }


        /// <summary>
        /// A default DateTime means no expiry; otherwise it is expired once ExpirationDate,
        /// converted to UTC, is at or before the current UTC time.
        /// </summary>
        public bool IsExpired()
        {
            return (ExpirationDate != new DateTime() && ExpirationDate.ToUniversalTime() <= DateTime.UtcNow);
        }

        /// <summary>
        /// Unlike GetSearchStrings, adds Title, Tagline, Author and AuthorTeam even when null, then
        /// the untrimmed comma-split tags.
        /// </summary>
        public List<string> GetSearchableStrings()
        {
            List<String> strings = new List<string>();

            strings.Add(Title);
            strings.Add(Tagline);
            strings.Add(Author);
            strings.Add(AuthorTeam);
            if (!String.IsNullOrEmpty(UserSearchTags))
            {
                string[] words = UserSearchTags.Split(',');
                if (words != null)
                {
                    foreach (string s in words)
                        strings.Add(s);
                }
            }

            return strings;
        }


        public bool ContentIsActive()
        {
            return Active && !Archived;
        }
        
        public string GetContentType()
        {
            return "Category_Online";
        }

        public string GetContentId()
        {
            return CONTENT_ID_PREFIX + Id.ToString();
        }

        /// <summary>
        /// Only an English entry is returned, holding the untranslated Title.
        /// </summary>
        public Dictionary<Guid, string> GetContentTitles()
        {
        	return new Dictionary<Guid, string>() { {GameConstants.LanguageId_ENGLISH, Title} };
        }

        public Dictionary<Guid, string> GetContentDescriptions()
        {
			return TaglineTranslationsAsDictionary;
        }
        
        public DateTime GetContentExpirationTime()
        {
            return ExpirationDate;
        }

        public string GetContentIconURL()
        {
            return IconURL;
        }
        
        public Guid LinkedTopic { get; set; }

        public string TopicIdsString { get; set; }

        /// <summary>
        /// Parses TopicIdsString as comma-separated Guids, trimming spaces around each; an entry
        /// that is not a Guid makes new Guid throw. The setter joins with bare commas, so two ids
        /// are stored as "id1,id2".
        /// </summary>
        [JsonIgnore]
        public List<Guid> TopicIds
        {
            get {
                return string.IsNullOrEmpty(TopicIdsString)
                           ? new List<Guid>()
                           : TopicIdsString.Split(',').Select(x => new Guid(x.Trim())).ToList();
            }
            set {
                TopicIdsString = string.Join(",", value.Select(x => x.ToString()).ToArray());
            }
        }

        
        #region pop message wrapper
        /// <summary>
        /// Reduced copy carrying only Id, LanguageId and Title; every other member keeps its
        /// default.
        /// </summary>
        public Category GetShell()
        {
            return new Category() {
                Id = Id,
                LanguageId = LanguageId,
                Title = Title
            };
        }
        #endregion

        public void SetDataExpirationDate()
        {
            DataExpirationDate = DateTime.Now.AddHours(24);
        }
        
        /// <summary>
        /// Equal Ids match first; otherwise both must have a MiniGameId and the two must be equal.
        /// Null never matches, and neither do two categories with different Ids and no mini-game
        /// ids.
        /// </summary>
        public bool IsSameCategory(Category catToMatch)
        {
            if (catToMatch == null) 
                return false;

            if (catToMatch.Id == Id)
                return true;

            // The same category can be diverse by the minigame id
            if (catToMatch.MiniGameId.HasValue)
            {
                if (MiniGameId.HasValue)
                {
                    if (catToMatch.MiniGameId == MiniGameId)
                        return true;
                }
            }

            return false;
        }

        #region tracker overrides


        /// <summary>
        /// These counts are left out of JSON and filled only by SetTrackerData; MatchesPlayed sums
        /// them, e.g. 3 won, 1 lost and 2 drawn give 6.
        /// </summary>
        [JsonIgnore]
        public int MatchesWon = 0;

        [JsonIgnore]
        public int MatchesLost = 0;

        [JsonIgnore]
        public int MatchesDraw = 0;

        public int MatchesPlayed { get { return MatchesWon + MatchesLost + MatchesDraw; } }

        #endregion

        //The category distance to the current location, if we know our location
        public double GeoDistance { get { return !Singleton<LocationManager>.Instance.HasLocation ? double.MaxValue : LocationManager.GeoDistanceToMe(GeoLatitude, GeoLongitude); } }


        #region search interface

        public void SetTrackerData(MatchTracker tracker)
        {
            MatchesWon = tracker.MatchesWon;
            MatchesLost = tracker.MatchesLost;
            MatchesDraw = tracker.MatchesDraw;
        }

        public List<string> GetSearchTags()
        {
            List<string> retval = new List<string>();

            if (!string.IsNullOrEmpty(UserSearchTags))
            {
                var words = UserSearchTags.Split(',');
                if (words != null)
                {
                    foreach (string s in words)
                        retval.Add(s);
                }
            }

            return retval;
        }
        /// <summary>
        /// Skips null values, unlike GetSearchableStrings, and also searches Description;
        /// AuthorUserName is never null, so it is always included.
        /// </summary>
        public List<string> GetSearchStrings()
        {
            List<string> retval = new List<string>();

            if (Title != null) retval.Add(Title);
            if (Tagline != null) retval.Add(Tagline);
            if (Description != null) retval.Add(Description);
            if (Author != null) retval.Add(Author);
            if (AuthorUserName != null) retval.Add(AuthorUserName);

            return retval;
        }
        #endregion

        
    }
}
