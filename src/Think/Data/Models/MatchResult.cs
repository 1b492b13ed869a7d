using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// The outcome of a finished match as shown after it and in the match history. The Opponent
    /// members are the side that is not the current user.
    /// </summary>
    public class MatchResult
    {
        public MatchResult()
        {
        }

        public Guid MatchId { get; set; }
        public Guid CategoryId { get; set; }
        public Guid LanguageId { get; set; }
        public bool IsRanked { get; set; }
        public DateTime FinishedOn { get; set; }

        public Guid HomeUserId { get; set; }
        public Guid AwayUserId { get; set; }
        public string HomeFirstName { get; set; }
        public string HomeLastName { get; set; }
        public string HomeTeamName { get; set; }
        public string AwayFirstName { get; set; }
        public string AwayLastName { get; set; }
        public string AwayTeamName { get; set; }
        public string HomeProfileImageURL { get; set; }
        public string AwayProfileImageURL { get; set; }

        public int HomeScore { get; set; }
        public int AwayScore { get; set; }
        public Guid? ForfeitedBy { get; set; }
        /// <summary>
        /// Cash the current user earned (Match.CalculateWinnings).
        /// </summary>
        public long Winnings { get; set; }

        /// <summary>
        /// The side that did not forfeit, else the side with more goals; Guid.Empty for a draw.
        /// </summary>
        [JsonIgnore]
        public Guid Winner
        {
            get
            {
                if (ForfeitedBy.HasValue && ForfeitedBy.Value != Guid.Empty)
                {
                    return ForfeitedBy.Value == HomeUserId ? AwayUserId : HomeUserId;
                }
                return HomeScore > AwayScore ? HomeUserId : HomeScore < AwayScore ? AwayUserId : Guid.Empty;
            }
        }

        [JsonIgnore]
        public bool IsDraw
        {
            get { return Winner == Guid.Empty; }
        }

        [JsonIgnore]
        public string HomeProfileImageURLFull
        {
            get { return User.GetImageUrlFull(HomeProfileImageURL); }
        }

        [JsonIgnore]
        public string AwayProfileImageURLFull
        {
            get { return User.GetImageUrlFull(AwayProfileImageURL); }
        }

        [JsonIgnore]
        public string OpponentFirstName
        {
            get { return IsHomeMe ? AwayFirstName : HomeFirstName; }
        }

        [JsonIgnore]
        public string OpponentLastName
        {
            get { return IsHomeMe ? AwayLastName : HomeLastName; }
        }

        [JsonIgnore]
        public string OpponentTeamName
        {
            get { return IsHomeMe ? AwayTeamName : HomeTeamName; }
        }

        bool IsHomeMe
        {
            get { return HomeUserId == UserManager.MyUserId; }
        }
    }
}
