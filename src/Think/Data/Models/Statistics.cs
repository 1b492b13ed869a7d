using System.Collections.Generic;

namespace Think.Data.Models
{
    /// <summary>
    /// A user's match statistics: one StatisticsFraction per opponent (FractionType USER).
    /// </summary>
    public class Statistics
    {
        public Statistics()
        {
        }

        public List<StatisticsFraction> Opponents { get; set; }
    }
}
