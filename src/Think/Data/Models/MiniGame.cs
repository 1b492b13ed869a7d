/*
 * Describes one mini-game quiz and serves it as searchable, topic-linked content. Several values
 * are stored as plain strings and exposed through computed views: JSON translation maps keyed by
 * language id, comma-separated Guid lists, and enum views over int fields. Before it is sent to a
 * client, ReadyForClient picks Title and Description for one language and then blanks the stored
 * translations, so the translation views read empty afterwards. GetQuizExtras turns QuizExtrasJson
 * into a typed extras object, with fixed defaults for club and match quizzes when parsing fails.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using Think.Data.Interfaces;
using System.Linq;
using Think.Common;

namespace Think.Data.Models
{
    public class MiniGame : ISearchObject, ITopicContent, IQuiz
    {
        /// <summary>
        /// Stamps LastUpdated with the current UTC time; a deserializer that sets LastUpdated
        /// afterwards replaces it with the stored value.
        /// </summary>
        public MiniGame() {
            LastUpdated = DateTime.UtcNow;
        }
        /// <summary>
        /// Enum views over the stored int values; the cast does no range check, so an int with no
        /// matching member still round-trips unchanged.
        /// </summary>
        public QuizType QuizTypeEnum { get { return (QuizType)QuizType; } set { QuizType = (int)value; } }
        public int QuizType { get; set; }
        public QuizContentType QuizContentTypeEnum { get { return (QuizContentType)QuizContentType; } set { QuizContentType = (int)value; } }
        public int QuizContentType { get; set; }

        /// <summary>
        /// Adds Title first, then each comma-separated tag untrimmed, so tags "a, b" yield "a" and
        /// " b".
        /// </summary>
        public List<string> GetSearchableStrings()
        {
			List<string> strings = new List<string>();
			strings.Add(Title);
			if (!string.IsNullOrEmpty(BasicSearchTags))
			{
				string[] tags =BasicSearchTags.Split(',');
				if (tags != null)
				{
					foreach(string tag in tags)
					{
						strings.Add(tag);
					}
				}
			}
			return strings;
        }

        [SearchIndexValue]
 		public Guid Id { get; set; }
        
        
        [SearchIndexValue]
        public DateTime GenerationDate { get; set; }
        
        
        [SearchIndexValue]
        public DateTime ExpirationDate { get; set; }
        
        public DateTime StartDate { get; set; }
        
		public MiniGameTypes GameTypeEnum { get { return (MiniGameTypes)GameType; } set { GameType = (int)value; } }
        [SearchIndexValue]
        public int GameType { get; set; }
        
        [SearchIndexValue]
        public string Title { get; set; }

        /// <summary>
        /// The dictionary is deserialized anew on every read, so edits to it are lost unless it is
        /// assigned back through the setter. A null or empty dictionary is stored as an empty
        /// string, which reads back as an empty dictionary.
        /// </summary>
        [JsonIgnore]
        public Dictionary<Guid, string> TitleTranslationsAsDictionary
        {
            get
            {
                return (!string.IsNullOrEmpty(TitleTranslations) ? JsonConvert.DeserializeObject<Dictionary<Guid, string>>(TitleTranslations) : new Dictionary<Guid, string>());
            }
            set
            {
                TitleTranslations = value != null && value.Count > 0 ? JsonConvert.SerializeObject(value) : "";
            }
        }

        /// <summary>
        /// Json.NET calls ShouldSerialize methods by naming convention; returning false keeps the
        /// raw translation JSON out of serialized output, here and for descriptions.
        /// </summary>
        public bool ShouldSerializeTitleTranslations()
        {
            return false;
        }

        public string TitleTranslations { get; set; }
        public string Description { get; set; }

        [JsonIgnore]
        public Dictionary<Guid, string> DescriptionTranslationsAsDictionary
        {
            get
            {
                return (!string.IsNullOrEmpty(DescriptionTranslations) ? JsonConvert.DeserializeObject<Dictionary<Guid, string>>(DescriptionTranslations) : new Dictionary<Guid, string>());
            }
            set
            {
                DescriptionTranslations = value != null && value.Count > 0 ? JsonConvert.SerializeObject(value) : "";
            }
        }

        public bool ShouldSerializeDescriptionTranslations()
        {
            return false;
        }
        public string DescriptionTranslations { get; set; }


        public string TitlePlayButton { get; set; }

        public string PlayeButtonImageUrl { get; set; }
        [JsonIgnore]
        public string PlayeButtonImageUrlFull
        {
            get
            {
                // Prefixes the stored relative path with a fixed media base path; an empty path
                // yields an empty string rather than the bare base.
                return (string.IsNullOrEmpty(PlayeButtonImageUrl)) ? string.Empty : "https://media.example/minigame-cover/" + PlayeButtonImageUrl;
            }
        }

        public string ColorPlayButton { get; set; }
        
        
        public bool ActiveInApp { get; set; }



        public List<Guid> PresetFriends { get; set; }

        public string _verifiedProfiles { get; set; }
        public List<Guid> VerifiedProfiles
        {
            get
            {
                // Parses the comma-separated ids as they are, without the Trim used by
                // AvailableLanguagesAsGuids and TopicIds; the list is read-only and changes only
                // through _verifiedProfiles.
                return (!string.IsNullOrEmpty(_verifiedProfiles) ? _verifiedProfiles.Split(',').Select(x => new Guid(x)).ToList() : new List<Guid>());
            }
        }
        public string VerifiedProfilesFilterName { get; set; }
        public bool VerifiedProfilesEnabled { get; set; }

        public List<QuestionBoolean> Questions { get; set; }

        [SearchIndexValue]
        public string AvailableLanguages { get; set; }
        public bool IsBaseGame { get; set; }
        public string GenerationIdString { get; set; }
        public string QuizExtrasJson { get; set; }

        public bool IsShell;

        public string BasicSearchTags { get; set; }
        public long MarketValue { get; set; }

        [SearchIndexValue]
        public DateTime LastUpdated { get; set; }
        public bool IsDebug { get; set; }

        public string HeaderColor { get; set; }
        public string TabBarColor { get; set; }
        public string StartButtonColor { get; set; }
        public string BackgroundColor { get; set; }
        public string HeaderFontColor { get; set; }
        public string TabBarFontColor { get; set; }
        public string StartButtonFontColor { get; set; }
        public string BackgroundFontColor { get; set; }

        public bool DontOverwriteValuesOnGeneration { get; set; }
        /// <summary>
        /// Stays at DateTime.MinValue until SetDataExpirationDate sets it.
        /// </summary>
        public DateTime DataExpirationDate = DateTime.MinValue;

        [SearchIndexValue]
        public string IconURL { get; set; }
        [JsonIgnore]
        public string IconURLFull
        {
            get
            {
                // Same empty-path rule as PlayeButtonImageUrlFull, with a different base path.
                return (string.IsNullOrEmpty(IconURL)) ? string.Empty : "https://media.example/" + IconURL;
            }
        }

        public string SponsorImageUrlFull;
        public string BackGroundImageURLFull;

        /// <summary>
        /// Lookup used by GetPropertyAsString, keyed by a blueprint id string followed by a
        /// property name.
        /// </summary>
        private Dictionary<string, string> _blueprintData = new Dictionary<string, string>();

        /// <summary>
        /// Returns QuizExtrasJson parsed as T. If parsing throws, club and match extras fall back
        /// to fixed defaults that reuse PlayeButtonImageUrl as the background image, and any other
        /// type yields default(T).
        /// </summary>
        public T GetQuizExtras<T>()
        {
            try
            {
                var obj = JsonConvert.DeserializeObject<T>(QuizExtrasJson);
                return obj;
            }
            catch
            {

                if (typeof(T) == typeof(ClubQuizExtras))
                {
                    // Serializing the default object and deserializing it as T turns the concrete
                    // instance into the generic return type without a cast.
                    string json = JsonConvert.SerializeObject(new ClubQuizExtras(){
                        PromotionString = "TAG GRATIS TILBUD HER",
                        BackgroundImageURL = PlayeButtonImageUrl,
                        ClubLogoImageURL = string.Empty,
                        SponsorImageURL = string.Empty
                    });

                    var obj = JsonConvert.DeserializeObject<T>(json);
                    return obj;
                }
                else if (typeof(T) == typeof(MatchQuizExtras))
                {
                    string json = JsonConvert.SerializeObject(new MatchQuizExtras(){
                        PromotionString = "TAG GRATIS TILBUD HER",
                        BackgroundImageURL = PlayeButtonImageUrl,
                        SponsorImageURL=  string.Empty,
                        PromotionLinkText = string.Empty,
                        HomeTeam = "Home Team",
                        AwayTeam = "Away Team",
                        HomeColor = "#05579F",
                        AwayColor = "#05579F",
                        HomeFontColor = "#F4F4F4",
                        AwayFontColor = "#F4F4F4"
                    });
                    
                    var obj = JsonConvert.DeserializeObject<T>(json);
                    return obj;
                }
                else return default(T);
            }
        }

        [JsonIgnore]
        public List<Guid> AvailableLanguagesAsGuids
        {
            get
            {
                // Splits on commas and trims each entry, so "id1, id2" gives two Guids; the setter
                // joins without spaces, writing "id1,id2".
                return string.IsNullOrEmpty(AvailableLanguages) ? new List<Guid>() : AvailableLanguages.Split(',').Select(x => new Guid(x.Trim())).ToList();
            }
            set
            {
                AvailableLanguages = string.Join(",",value.Select(x => x.ToString()).ToArray());
			}
		}

		public bool ContentIsActive()
		{
			// ToUniversalTime treats an Unspecified-kind date as local time, so such a date is
			// shifted by the server's offset before the comparison.
			return this.ExpirationDate.ToUniversalTime() > DateTime.UtcNow;
		}

        public string GetContentType()
        {
		    // Uses the enum name, for example "MiniGame_QUICKIE" when GameType maps to QUICKIE; an
		    // int with no member gives its digits instead.
		    return "MiniGame_" + this.GameTypeEnum.ToString();
        }

        public string GetContentId()
        {
            return Id.ToString();
        }

        public Dictionary<Guid, string> GetContentTitles()
        {
		    return this.TitleTranslationsAsDictionary;
        }

        public Dictionary<Guid, string> GetContentDescriptions()
        {
		    return this.DescriptionTranslationsAsDictionary;
        }

        public DateTime GetContentExpirationTime()
        {
		    return this.ExpirationDate;
        }

        public string GetContentIconURL()
        {

		    return IconURL;
        }
        
	public Guid LinkedTopic{get;set;}
	
	public string TopicIdsString{get;set;}
	
	[JsonIgnore]
	public List<Guid> TopicIds
	{
		get
		{
			// Same trimmed comma format as AvailableLanguagesAsGuids; LinkedTopic is a separate
			// single id.
			return string.IsNullOrEmpty(TopicIdsString) ? new List<Guid>() : TopicIdsString.Split(',').Select(x => new Guid(x.Trim())).ToList();
		}
		set
		{
			TopicIdsString = string.Join(",",value.Select(x => x.ToString()).ToArray());
		}
	}

		/// <summary>
		/// Carries only Id and Title; the copy's LastUpdated is the constructor's current time, not
		/// this game's value.
		/// </summary>
		public MiniGame GetShell()
		{
			return new MiniGame()
			{
				Id = Id,
				Title = Title,
			};
		}

        /// <summary>
        /// Title and then Description are each chosen in this order: the requested language,
        /// English, then the first entry if its text is non-empty; with no entries the field keeps
        /// its value. For example, with English and X translations, asking for X gives X's text and
        /// asking for an absent language gives English. Clearing the stored translations at the end
        /// makes both dictionaries read empty, so a second call changes nothing.
        /// </summary>
        public void ReadyForClient(Guid languageId)
        {
            Dictionary<Guid, string> titleTranslations = TitleTranslationsAsDictionary;
			if (titleTranslations.ContainsKey(languageId))
			{
				Title = titleTranslations[languageId];
			}
            else if (titleTranslations.ContainsKey(GameConstants.LanguageId_ENGLISH))
            {
                Title = titleTranslations[GameConstants.LanguageId_ENGLISH];
            }
            else if(titleTranslations.Any())
            {
               var first = titleTranslations.First();
               if(!string.IsNullOrEmpty(first.Value))
               {
                Title = titleTranslations.First().Value;
               }
            }
            Dictionary<Guid, string> descriptionTranslations = DescriptionTranslationsAsDictionary;
            if (descriptionTranslations.ContainsKey(languageId))
            {
                Description = descriptionTranslations[languageId];
            }
            else if (descriptionTranslations.ContainsKey(GameConstants.LanguageId_ENGLISH))
            {
                Description = descriptionTranslations[GameConstants.LanguageId_ENGLISH];
            }
            else if(descriptionTranslations.Any())
            {
               var first = descriptionTranslations.First();
               if(!string.IsNullOrEmpty(first.Value)){
                Description = descriptionTranslations.First().Value;
               }
            }
            TitleTranslations = string.Empty;
            DescriptionTranslations = string.Empty;

		}

        public static string GetIconForMiniGameType(MiniGameTypes type)
        {
            // CLUB, VELRAVEL, COMPETITION and DAILYMATCH share one icon name; any type not listed
            // returns null.
            switch(type)
            {
                case MiniGameTypes.CLUB:
                    return "minute-score";
                case MiniGameTypes.VELRAVEL:
                    return "minute-score";
                case MiniGameTypes.COMPETITION:
                    return "minute-score";
				case MiniGameTypes.DAILYMATCH:
					return "minute-score";
                case MiniGameTypes.NAMESEARCH:
                    return "name-hunter";
                case MiniGameTypes.QUICKIE:
                    return "game-one-hundred-percent";
                default:
                    return null;
            }
        }

        public static string GetKeyForMiniGameTypeText(MiniGameTypes type)
        {
            // For example CLUB gives "QUIZ_DESCRIPTION_MINIGAME_CLUB".
            return "QUIZ_DESCRIPTION_MINIGAME_"+type.ToString().ToUpper();
        }

        public void SetDataExpirationDate()
        {
            // Uses local time, unlike the UTC stamp in LastUpdated.
            DataExpirationDate = DateTime.Now.AddHours(24);
        }

        public List<CardBlueprint> GetBlueprintsMathingCondition(List<CardBlueprint> prints)
        {
            // Hands back the same list instance it receives, unfiltered, so caller and result
            // share it.
            List<CardBlueprint> res = prints;
            return res;
        }
        
        /// <summary>
        /// Id and TitlePlayButton are answered directly. Any other name is looked up under the
        /// blueprint id string joined to that name, for example a blueprint id followed by "Color",
        /// and a missing key gives an empty string.
        /// </summary>
        public string GetPropertyAsString(string value, Guid blueprintId)
        {
            switch(value)
            {
                case "Id":
                    return Id.ToString();
                case "TitlePlayButton":
                    return TitlePlayButton;
                default:
                    if(_blueprintData.ContainsKey(blueprintId.ToString()+value))
                    {
                        return _blueprintData[blueprintId.ToString()+value];
                    }else
                    {
                        return string.Empty;
                    }
            }
        }

        
        public int Priority()
        {
            // Gives 0 for every game.
            int result = 0;
            return result;
        }

        
        /// <summary>
        /// Same untrimmed comma split as GetSearchableStrings, but without the Title.
        /// </summary>
        public List<string> GetSearchTags()
        {
            List<string> tags = new List<string>();
            if(!string.IsNullOrEmpty(BasicSearchTags))
            {
                string[] tagsArr =BasicSearchTags.Split(',');
                if (tagsArr != null)
                {
                    foreach( string tag in tagsArr)
                    {
                        tags.Add(tag);
                    }
                }
            }
            return tags;
        }

        public List<string> GetSearchStrings()
        {
            List<string> searchStrings = new List<string>();
            // A null Title adds neither entry; otherwise both the Title and the result of
            // RemoveDiacritics on it are added, and the game type name is always added last.
            if (this.Title != null) searchStrings.Add(this.Title);
            if (this.Title != null) searchStrings.Add(this.Title.RemoveDiacritics());
            searchStrings.Add(this.GameTypeEnum.ToString());
            return searchStrings;
        }

        public string GetMiniGameTypeColor()
		{
			// Looks up the colour through the shared LanguageManager under a key such as
			// "MINIGAME_COLOR_QUICKIE".
			return LanguageManager.Instance.GetString("MINIGAME_COLOR_"+this.GameTypeEnum.ToString().ToUpper());
		}
    }
}
