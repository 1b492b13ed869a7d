/*
 * Carries one search result: its type plus display, result, raw and prefixed forms of the search
 * text.
 */
namespace Think.Data.Models
{
    public class SearchResult
    {
        public SearchResultType ResultType;
        public string DisplayString;
        public string SearchResultString;
        public string SearchStringWithPrefix;
        public string SearchString;
    }
}
