using System;
using System.Collections.Generic;

namespace Think.Data.Models
{
    /// <summary>
    /// A multiple-choice question of a match; each move is answered on one.
    /// </summary>
    public class Question
    {
        public Question()
        {
        }

        public Guid Id { get; set; }
        public string Text { get; set; }
        public string CorrectAnswer { get; set; }
        public List<string> WrongAnswers { get; set; }
        /// <summary>
        /// The question's picture; empty when it has none.
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
