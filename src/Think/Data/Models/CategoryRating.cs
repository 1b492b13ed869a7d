/*
 * One user's rating and comment for a category in a language; the full constructor assigns a new
 * random Id, while the empty one leaves every member at its default.
 */
using System;

namespace Think.Data.Models
{
	public class CategoryRating
	{
		public CategoryRating()
		{}

		public CategoryRating(Guid userId, Guid cId, Guid langId, int rating, string comment)
		{
			Id = Guid.NewGuid();
			CategoryId = cId;
			LanguageId = langId;
			UserId = userId;
			Rating = rating;
			Comment = comment;
		}

		public Guid Id { get; set; }
		public Guid CategoryId { get; set; }
		public Guid LanguageId { get; set; }
		public Guid UserId { get; set; }
		public int Rating { get;set; }
		public string Comment { get; set; }
	}
}
