/*
 * Wraps a quiz category as a card. Search tags, search strings and the sort key come from the
 * category. Expanding opens the category page.
 */
using Think.Common;
using Think.Data.Models;
using UnityEngine;

class CategoryCardData : CardData
{
	public Category _currentCategory;
	public CategoryCardData (Category category)
	{
		// A null title gives an empty header; otherwise the title is prefixed with "<upper>".
		HeaderAlternative = category.Title != null ? "<upper>" + category.Title : string.Empty;
		ImageAlternative = category.IconURLFull;
		TypeIcon = "trophy";
		TypeText = LanguageManager.Instance.GetString("QUIZ_DESCRIPTION_CATEGORY_ONLINE");
		AdjustedHeight = 120;
		Height = 120;
		CanFavorite = false;

		_currentCategory = category;

		Tags = category.GetSearchTags();

		SearchStrings = category.GetSearchStrings();

		SortString = category.Title;
	}

	public override int GetLevenshteinDistance (string toMatch)
	{
		// The raw edit distance between the category title and the query.
		return LevenshteinDistance.Compute (_currentCategory.Title, toMatch);
	}

	public override void OnEndExpand()
	{
		PageController.Instance.ShowCategoryPage(_currentCategory, false);
	}

public override string AssociatedId()
	{
		// Returns the category's Id as a string, the value used to match cards by id.
		return _currentCategory.Id.ToString();
	}

}
