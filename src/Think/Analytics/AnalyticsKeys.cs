/*
 * Enums whose values go to AnalyticsLogger's MatchRequest, LogCategoryShow and experiment methods,
 * and are written into the log line by name.
 */
namespace Think.Analytics
{
    /// <summary>
    /// The labels that analytics events carry.
    /// </summary>
    public class AnalyticsKeys
    {
        public enum MatchActionTypes { RankedCategoryPage, UnrankedCategoryPage, ChallengeCategoryPage, ChallengeFriendPage }
        public enum CategoryShowhActionTypes { Standard, Other }
        public enum LabelExperiment { Standard, Random, NeverSolved }
        public enum ActionExperimentButton { TapRankingCard }
    }
}
