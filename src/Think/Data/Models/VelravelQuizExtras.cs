namespace Think.Data.Models
{
    /// <summary>
    /// Extras of a Velravel mini game: the page its read-more button opens.
    /// </summary>
    public class VelravelQuizExtras
    {
        public VelravelQuizExtras()
        {
        }

        public string ReadMoreURL { get; set; }
    }
}
