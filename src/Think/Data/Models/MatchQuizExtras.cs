namespace Think.Data.Models
{
    /// <summary>
    /// Extras of a match-preview quiz: the club extras' images and promotion plus the two teams'
    /// names and colours (hex strings).
    /// </summary>
    public class MatchQuizExtras : ClubQuizExtras
    {
        public MatchQuizExtras()
        {
        }

        public string HomeTeam { get; set; }
        public string AwayTeam { get; set; }
        public string HomeColor { get; set; }
        public string AwayColor { get; set; }
        public string HomeFontColor { get; set; }
        public string AwayFontColor { get; set; }
    }
}
