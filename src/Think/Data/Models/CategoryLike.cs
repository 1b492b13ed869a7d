/*
 * Records one user's like of a category in a given language.
 */
using System;

namespace Think.Data.Models
{
    public class CategoryLike
	{
		public CategoryLike()
		{}

		public Guid UserId { get; set; }
		public Guid CategoryId { get; set; }
		public Guid LanguageId { get; set; }
	}
}
