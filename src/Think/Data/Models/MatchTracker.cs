using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// The user's results in one category: a StatisticsFraction of type CATEGORY whose AssociatedId
    /// is the category id, read as plain won, lost and drawn counts (forfeits included).
    /// </summary>
    public class MatchTracker : StatisticsFraction
    {
        public MatchTracker()
        {
        }

        [JsonIgnore]
        public int MatchesWon
        {
            get { return WinsTotal + ForfeitWinsTotal; }
        }

        [JsonIgnore]
        public int MatchesLost
        {
            get { return LossesTotal + ForfeitLossesTotal; }
        }

        [JsonIgnore]
        public int MatchesDraw
        {
            get { return DrawsTotal; }
        }
    }
}
