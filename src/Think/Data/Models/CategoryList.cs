/*
 * Wraps a list of categories and answers property lookups by name with strings, drawing on the
 * first category or on the current user's favorite club. The blueprint filter always returns a new
 * empty list, and the priority is fixed at 500.
 */
using System.Collections.Generic;
using System.Linq;

namespace Think.Data.Models
{
    public class CategoryList
    {
        public List<Category> ListedCategories = new List<Category>();
        public int ListCount { get { return ListedCategories.Count; } }

        public CategoryList()
        {
        }

        /// <summary>
        /// Unknown names return an empty string, and blueprintId is not read.
        /// </summary>
        public string GetPropertyAsString(string value, System.Guid blueprintId)
        {
            switch (value)
            {
                case "ListCount":
                    return ListCount.ToString();
                case "AuthorImageURL":
                    // Reads index 0 without a check, so this throws when the list is empty.
                    return ListedCategories[0].AuthorImageURL;
                case "FavoriteClubName":
                    // Matches the current user's favorite club id against the user manager's
                    // clubs, and no match yields an empty string.
                    FavoriteClub club = Singleton<UserManager>.Instance.FavoriteClubs.FirstOrDefault((x) => x.Id == Singleton<UserManager>.Instance.CurrentUser.FavoriteClub);
                    return club != null ? club.Name : string.Empty;
                default:
                    return string.Empty;
            }
        }

        public List<CardBlueprint> GetBlueprintsMathingCondition(List<CardBlueprint> prints)
        {
            return new List<CardBlueprint>();
        }

        public int Priority()
        {
            return 500;
        }
    }
}
