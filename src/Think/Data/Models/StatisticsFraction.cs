/*
 * Accumulates one user's match results for one statistics type, keeping separate counters for home
 * and away matches and for forfeited matches. The Total properties are computed on each read and
 * are not stored. IncrementStats takes one Match, picks the home or away side by comparing UserId
 * with match.HomeId, and then updates either the regular counters or the forfeit counters.
 */
using System;
using Think.Common;

namespace Think.Data.Models
{
    public class StatisticsFraction
    {
        public Guid UserId { get; set; }
        public Guid AssociatedId { get; set; }

        /// <summary>
        /// FractionType and StateEnum share the same stored int, so setting either one changes the
        /// other; the cast does not check that the number is a defined StatisticsType.
        /// </summary>
        public StatisticsType FractionType
        {
            get { return (StatisticsType)StateEnum; }
            set { StateEnum = (int)value; }
        }
        public int StateEnum { get; set; }

        public int WinsHome { get; set; }
        public int WinsAway { get; set; }
        /// <summary>
        /// Each Total is recomputed from its home and away parts on every read, so only the home
        /// and away fields need to be persisted.
        /// </summary>
        public int WinsTotal { get { return WinsHome + WinsAway; } }

        public int DrawsHome { get; set; }
        public int DrawsAway { get; set; }
        public int DrawsTotal { get { return DrawsHome + DrawsAway; } }

        public int LossesHome { get; set; }
        public int LossesAway { get; set; }
        public int LossesTotal { get { return LossesHome + LossesAway; } }

        public int ForfeitWinsHome { get; set; }
        public int ForfeitWinsAway { get; set; }
        public int ForfeitWinsTotal { get { return ForfeitWinsHome + ForfeitWinsAway; } }

        public int ForfeitLossesHome { get; set; }
        public int ForfeitLossesAway { get; set; }
        public int ForfeitLossesTotal { get { return ForfeitLossesHome + ForfeitLossesAway; } }

        public int GoalsScoredHome { get; set; }
        public int GoalsScoredAway { get; set; }
        public int GoalsScoredTotal { get { return GoalsScoredHome + GoalsScoredAway; } }

        public int GoalsAgainstHome { get; set; }
        public int GoalsAgainstAway { get; set; }
        public int GoalsAgainstTotal { get { return GoalsAgainstHome + GoalsAgainstAway; } }

        public int ForfeitGoalsScoredHome { get; set; }
        public int ForfeitGoalsScoredAway { get; set; }
        public int ForfeitGoalsScoredTotal { get { return ForfeitGoalsScoredHome + ForfeitGoalsScoredAway; } }

        public int ForfeitGoalsAgainstHome { get; set; }
        public int ForfeitGoalsAgainstAway { get; set; }
        public int ForfeitGoalsAgainstTotal { get { return ForfeitGoalsAgainstHome + ForfeitGoalsAgainstAway; } }


        public void IncrementStats(Match match)
        {
            // Any UserId other than match.HomeId takes the away branch.
            var isHomeUser = UserId == match.HomeId;
            // Both a null ForfeitedBy and Guid.Empty mean the match was played normally.
            var isForfeitted = match.ForfeitedBy.HasValue && match.ForfeitedBy.Value != Guid.Empty;
            var isForfettedByUser = isForfeitted && match.ForfeitedBy.Value == UserId;

            if (isHomeUser)
            {
                // A played match raises exactly one of the win, draw or loss counters; for
                // example, a home user with HomeGoals 2 and AwayGoals 1 gets WinsHome + 1 only.
                if (!isForfeitted)
                {
                    WinsHome += match.HomeGoals > match.AwayGoals ? 1 : 0;
                    DrawsHome += match.HomeGoals == match.AwayGoals ? 1 : 0;
                    LossesHome += match.HomeGoals < match.AwayGoals ? 1 : 0;

                    GoalsScoredHome += match.HomeGoals;
                    GoalsAgainstHome += match.AwayGoals;
                }
                else
                {
                    // In a forfeit, the user wins unless they are the one who forfeited, and the
                    // goals go to the forfeit goal counters, never the regular ones.
                    ForfeitWinsHome += isForfettedByUser ? 0 : 1;
                    ForfeitLossesHome += isForfettedByUser ? 1 : 0;
                    ForfeitGoalsScoredHome += match.HomeGoals;
                    ForfeitGoalsAgainstHome += match.AwayGoals;
                }
            }
            else
            {
                if (!isForfeitted)
                {
                    // The same comparison runs from the away side: HomeGoals 2 and AwayGoals 1
                    // raise LossesAway.
                    WinsAway += match.AwayGoals > match.HomeGoals ? 1 : 0;
                    DrawsAway += match.AwayGoals == match.HomeGoals ? 1 : 0;
                    LossesAway += match.AwayGoals < match.HomeGoals ? 1 : 0;

                    GoalsScoredAway += match.AwayGoals;
                    GoalsAgainstAway += match.HomeGoals;
                }
                else
                {
                    ForfeitWinsAway += isForfettedByUser ? 0 : 1;
                    ForfeitLossesAway += isForfettedByUser ? 1 : 0;
                    ForfeitGoalsScoredAway += match.AwayGoals;
                    ForfeitGoalsAgainstAway += match.HomeGoals;
                }
            }

        }
    }
}
