using System;

namespace Think.Data.Models
{
    /// <summary>
    /// A request for a match: random (no opponent), a friend challenge, a rematch or a matchup. The
    /// server fills MatchId when the request is paired.
    /// </summary>
    public class MatchRequest
    {
        public MatchRequest()
        {
        }

        public Guid Id { get; set; }
        public Guid UserId { get; set; }
        public Guid? OpponentId { get; set; }
        public Guid CategoryId { get; set; }
        public Guid LanguageId { get; set; }
        public bool IsRanked { get; set; }
        public Guid MatchId { get; set; }
    }
}
