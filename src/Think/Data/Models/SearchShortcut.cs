/*
 * Describes a search shortcut: a title, a search tag and the categories to search, all empty by
 * default.
 */
using System.Collections.Generic;

namespace Think.Data.Models
{
    public class SearchShortcut
    {
        public string Title = string.Empty;
        public string SearchTag = string.Empty;
        public List<Category> CategorySearchList = new List<Category>();
    }
}
