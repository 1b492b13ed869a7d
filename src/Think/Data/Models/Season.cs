using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// A user's season in a division: points and matches played against the division's limits.
    /// </summary>
    public class Season
    {
        public Season()
        {
        }

        /// <summary>
        /// A fresh season in the division, with no points or matches.
        /// </summary>
        public Season(Guid userId, int seasonNumber, Division division)
        {
            UserId = userId;
            SeasonNumber = seasonNumber;
            Division = division.Index;
            PromotionLimit = division.PromotionLimit;
            RelegationLimit = division.RelegationLimit;
            WinLimit = division.WinLimit;
            MatchesMax = division.MatchCount;
        }

        public Guid UserId { get; set; }
        public int SeasonNumber { get; set; }
        /// <summary>
        /// The division's Index.
        /// </summary>
        public int Division { get; set; }
        public int Points { get; set; }
        public int MatchesPlayed { get; set; }
        public int MatchesMax { get; set; }
        public int PromotionLimit { get; set; }
        public int RelegationLimit { get; set; }
        public int WinLimit { get; set; }

        [JsonIgnore]
        public bool IsCompleted
        {
            get { return MatchesPlayed >= MatchesMax; }
        }

        [JsonIgnore]
        public bool Promoted
        {
            get { return Points >= PromotionLimit; }
        }

        /// <summary>
        /// A RelegationLimit of 0 means the division has no relegation.
        /// </summary>
        [JsonIgnore]
        public bool Relegated
        {
            get { return Points < RelegationLimit; }
        }

        /// <summary>
        /// Counts the match: 3 points for a win, 1 for a draw.
        /// </summary>
        public void UpdateWithMatchResult(MatchResult result)
        {
            MatchesPlayed++;
            if (result.Winner == UserId)
            {
                Points += 3;
            }
            else if (result.IsDraw)
            {
                Points += 1;
            }
        }
    }
}
