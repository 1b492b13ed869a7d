namespace Think.Data.Models
{
    /// <summary>
    /// The server's reply to a match request (MatchProxy.RequestMatch).
    /// </summary>
    public class MatchRequestResponse
    {
        public MatchRequestResponse()
        {
        }

        public bool Accepted { get; set; }
    }
}
