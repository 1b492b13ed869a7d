/*
 * Friend search result with names, user id, image and verified flag; FullName joins first and last
 * name with a space and trims, so an absent first name gives just the last name.
 */
using System;

namespace Think.Data.Models
{
    public class FriendSearch
	{
		public FriendSearch()
		{}

		public string FullName { get { return (((!string.IsNullOrEmpty(FirstName)) ? FirstName : string.Empty) + " " + ((!string.IsNullOrEmpty(LastName)) ? LastName : string.Empty)).Trim(); } }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string TeamName { get; set; }

		public Guid UserId { get; set; }

		public string ImageUrl { get; set; }
		public bool Verified { get;set; }
	}
}
