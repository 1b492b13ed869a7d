using System;
using Newtonsoft.Json;

namespace Think.Data.Models
{
    /// <summary>
    /// One turn of a match: the user in possession passes or shoots from a player, then both users
    /// answer the move's question. Answer is the mover's answer, OpponentAnswer the other user's.
    /// </summary>
    public class Move
    {
        public Move()
        {
        }

        /// <summary>
        /// A new move on the match's next question.
        /// </summary>
        public Move(Match match, Guid userId, Guid fromPlayerStateId, double precision)
        {
            Id = Guid.NewGuid();
            MatchId = match.Id;
            UserId = userId;
            SourcePlayerId = fromPlayerStateId;
            Precision = precision;
            QuestionId = match.NextQuestion.Id;
        }

        public Guid Id { get; set; }
        public Guid MatchId { get; set; }
        public Guid UserId { get; set; }
        public Guid QuestionId { get; set; }
        public MoveType MoveType { get; set; }

        public Guid SourcePlayerId { get; set; }
        public Guid? TargetPlayerId { get; set; }
        /// <summary>
        /// Where the ball went; Match.SubmitMove fills it when it is not given.
        /// </summary>
        public Guid? FinalPlayerId { get; set; }

        /// <summary>
        /// The precision bar's value, or a PrecisionType value for a saved or failed move.
        /// </summary>
        public double Precision { get; set; }
        public int Minute { get; set; }
        public DateTime SubmittedOn { get; set; }

        public Answer Answer { get; set; }
        public Answer OpponentAnswer { get; set; }

        /// <summary>
        /// The user who won the question: the one who chose the right answer (choice 1). When both
        /// did, the faster one wins and equal times go to the mover, as AnswerSameTimeHandler shows.
        /// Null when neither answered right.
        /// </summary>
        [JsonIgnore]
        public Guid? CorrectUserId
        {
            get
            {
                bool moverRight = Answer != null && Answer.Choice == 1;
                bool opponentRight = OpponentAnswer != null && OpponentAnswer.Choice == 1;
                if (moverRight && (!opponentRight || Answer.TimeUsed <= OpponentAnswer.TimeUsed))
                {
                    return Answer.UserId;
                }
                if (opponentRight)
                {
                    return OpponentAnswer.UserId;
                }
                return null;
            }
        }

        public bool AnsweredRight(Guid userId)
        {
            return CorrectUserId == userId;
        }
    }
}
