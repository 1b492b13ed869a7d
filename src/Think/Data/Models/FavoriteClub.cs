/*
 * Favorite club entry with id, name, sort order and tags string.
 */
using System;

namespace Think.Data.Models
{
    public class FavoriteClub
	{
		public FavoriteClub()
		{}

		public Guid Id { get; set; }
		public string Name { get; set; }
		public int Order { get; set; }
		public string Tags { get; set; }
	}
}
