/*
 * Turns each player action into one line of DebugManager's log. Every public method passes a fixed
 * event name and its own arguments, in parameter order, to Log, which formats them. The methods
 * keep no state between calls, so they can be called in any order.
 */
using System;

namespace Think.Analytics
{
    /// <summary>
    /// Logs the player's actions as analytics events (through DebugManager's log).
    /// </summary>
    public static class AnalyticsLogger
    {
        /// <summary>
        /// Builds "Analytics &lt;name&gt;: v1, v2, ..." by joining the values with ", ".
        /// string.Join formats each value with ToString: Guids appear in hyphenated form, enums by
        /// name, and a null value as an empty entry. For example, Log("MatchEnded", id, 12) gives
        /// "Analytics MatchEnded: &lt;id&gt;, 12".
        /// </summary>
        static void Log(string eventName, params object[] values)
        {
            DebugManager.Log("Analytics " + eventName + ": " + string.Join(", ", values));
        }

        // A quiz is a category (typed by a text) or a mini game (typed by its game type).
        public static void QuizView(Guid quizId, object quizType, object quizSubType)
        {
            Log("QuizView", quizId, quizType, quizSubType);
        }

        /// <summary>
        /// Logs the same three fields as QuizView, so the two events differ only by their name.
        /// </summary>
        public static void QuizStart(Guid quizId, object quizType, object quizSubType)
        {
            Log("QuizStart", quizId, quizType, quizSubType);
        }

        public static void QuizStartFromQuizPage(Guid quizId, object quizType, object quizSubType)
        {
            Log("QuizStartFromQuizPage", quizId, quizType, quizSubType);
        }

        public static void QuizComplete(Guid quizId, object quizType, object quizSubType)
        {
            Log("QuizComplete", quizId, quizType, quizSubType);
        }

        public static void QuizOnlineStart(string matchType)
        {
            Log("QuizOnlineStart", matchType);
        }

        public static void QuizOnlineChallenge(string source)
        {
            Log("QuizOnlineChallenge", source);
        }

        public static void MatchRequest(AnalyticsKeys.MatchActionTypes action, Guid categoryId)
        {
            Log("MatchRequest", action, categoryId);
        }

        /// <summary>
        /// Logs the category id as text rather than a Guid, and scrolledAmount as a whole number.
        /// </summary>
        public static void LogCategoryShow(AnalyticsKeys.CategoryShowhActionTypes action, string categoryId, long scrolledAmount)
        {
            Log("CategoryShow", action, categoryId, scrolledAmount);
        }

        public static void Search(string context, string text)
        {
            Log("Search", context, text);
        }

        public static void IAPShowInterest(string product)
        {
            Log("IAPShowInterest", product);
        }

        public static void LogMiniGameChallenge(Guid miniGameId, int challengesSent)
        {
            Log("MiniGameChallenge", miniGameId, challengesSent);
        }

        public static void LogMiniGameChallengeReply(Guid miniGameId, int repliesSent)
        {
            Log("MiniGameChallengeReply", miniGameId, repliesSent);
        }

        public static void TopicView(Guid topicId)
        {
            Log("TopicView", topicId);
        }

        public static void TopicFollow(Guid topicId, string source)
        {
            Log("TopicFollow", topicId, source);
        }

        public static void TopicUnfollow(Guid topicId, string source)
        {
            Log("TopicUnfollow", topicId, source);
        }

        public static void LogMatchStarted(Guid categoryId)
        {
            Log("MatchStarted", categoryId);
        }

        /// <summary>
        /// Logs the category id followed by the move count.
        /// </summary>
        public static void LogMatchEnded(Guid categoryId, int moves)
        {
            Log("MatchEnded", categoryId, moves);
        }

        public static void LogExperimentMatchPlayed(AnalyticsKeys.LabelExperiment label)
        {
            Log("ExperimentMatchPlayed", label);
        }

        /// <summary>
        /// Logs the button first, then the label.
        /// </summary>
        public static void LogExperimentButtonTap(AnalyticsKeys.ActionExperimentButton button, AnalyticsKeys.LabelExperiment label)
        {
            Log("ExperimentButtonTap", button, label);
        }
    }
}
