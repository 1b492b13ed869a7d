/*
 * Wraps a single string for a scroller, starting as empty text.
 */
namespace Think.Data.Models
{
    public class StringScrollerData
    {
        public string StringData = "";

        public StringScrollerData()
        {
        }
    }
}
