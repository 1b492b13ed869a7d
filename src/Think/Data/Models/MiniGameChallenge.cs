/*
 * Records a score challenge between two players on one mini-game, with its challenge, completion
 * and expiration dates.
 */
using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    public class MiniGameChallenge
    {
        public MiniGameChallenge()
        {
        }

        public Guid ChallengerId { get; set; }
        public Guid ReceiverId { get; set; }
        public int ChallengerScore { get; set; }
        public int ReceiverScore { get; set; }
        public Guid MiniGameId { get; set; }
        public DateTime ChallengeDate { get; set; }
        public DateTime CompletionDate { get; set; }
        public DateTime ExpirationDate { get; set; }

        [JsonIgnore]
        public bool IsCompleted
        {
            get
            {
                // A CompletionDate on or before 1 January 2000, including the unset
                // DateTime.MinValue, counts as not completed.
                return this.CompletionDate > new DateTime(2000, 1, 1);
            }
        }
    }
}
