/*
 * League division settings: index, name string, promotion and relegation limits, win limit and
 * match count.
 */
using System;

namespace Think.Data.Models
{
    public class Division
    {
        public Division()
		{}

        public int Index { get; set; }
        public string NameString { get; set; }
        public int PromotionLimit { get; set; }
        public int RelegationLimit { get; set; }
        public int WinLimit { get; set; }
        public int MatchCount { get; set; }
    }
}
