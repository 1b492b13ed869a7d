using System;

namespace Think.Data.Models
{
    /// <summary>
    /// One user's answer to the question of a move: the choice and the time it took.
    /// </summary>
    public class Answer
    {
        public Answer()
        {
        }

        public Answer(Guid userId, Guid moveId, Guid questionId, int timeUsed, int choice)
        {
            UserId = userId;
            MoveId = moveId;
            TimeUsed = timeUsed;
            Choice = choice;
        }

        public Guid UserId { get; set; }
        public Guid MoveId { get; set; }

        /// <summary>
        /// Milliseconds from the question showing to the answer.
        /// </summary>
        public int TimeUsed { get; set; }

        /// <summary>
        /// 1 is the right answer, 2 to 4 the wrong ones; higher values are the AnswerChoice cases.
        /// </summary>
        public int Choice { get; set; }
    }
}
