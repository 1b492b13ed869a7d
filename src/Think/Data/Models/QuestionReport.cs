namespace Think.Data.Models
{
    /// <summary>
    /// A user's report about a faulty question, sent through QuestionProxy.SubmitQuestionReport.
    /// </summary>
    public class QuestionReport
    {
        public QuestionReport()
        {
        }
    }
}
