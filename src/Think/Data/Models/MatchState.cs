using System;

namespace Think.Data.Models
{
    /// <summary>
    /// Where a match stands: each side's client state, who has the ball and how many moves are done.
    /// </summary>
    public class MatchState
    {
        public MatchState()
        {
        }

        public MatchState(Guid matchId, Guid homeId, Guid awayId)
        {
            MatchId = matchId;
            HomeId = homeId;
            AwayId = awayId;
        }

        public Guid MatchId { get; set; }
        public Guid HomeId { get; set; }
        public Guid AwayId { get; set; }
        public ClientState HomeState { get; set; }
        public ClientState AwayState { get; set; }
        /// <summary>
        /// Id of the Player holding the ball.
        /// </summary>
        public Guid InPossession { get; set; }
        public int MovesCompleted { get; set; }
    }
}
