using System;

namespace Think.Data.Models
{
    /// <summary>
    /// A record of questions the user has had, kept by QuestionsHadDataHandler by Id.
    /// </summary>
    public class QuestionsHad
    {
        public QuestionsHad()
        {
        }

        public Guid Id { get; set; }
    }
}
