namespace Think.Data.Models
{
    /// <summary>
    /// Answer values that are not one of the question's options (1 right, 2 to 4 wrong).
    /// </summary>
    public enum AnswerChoice
    {
        Love = 5,
        YourTurn = 6,
        /// <summary>
        /// MatchBot logs this value as "answer 8".
        /// </summary>
        NoAnswer = 8
    }
}
