/*
 * Friend entry combining a friend state stored as an int, online status, names, images and
 * standing with derived display values. FullName joins first and last names and trims, so a
 * missing part leaves no stray space; UserName and AuthorDisplayName are derived from the names
 * and left out of JSON.
 */
using System;
using Newtonsoft.Json;
using Think.Common;

namespace Think.Data.Models
{
	public class Friend
	{
		public Friend()
		{}

		public FriendState State {
			get { return (FriendState)StateEnum; }
			set { StateEnum = (int)value; }
		}
		public int StateEnum { get; set; }
		public User User { get; set; }
		public Guid CountryId { get; set; }

		public bool Online { get; set; }

		public DateTime LastOnline { get; set; }

		public string FullName { get { return (((!string.IsNullOrEmpty(FirstName)) ? FirstName : string.Empty) + " " + ((!string.IsNullOrEmpty(LastName)) ? LastName : string.Empty)).Trim(); } }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string TeamName { get; set; }

		public Guid FriendId { get; set; }
		public string FacebookID { get; set; }

		public bool Verified { get; set; }

		public string ImageUrl { get; set; }
        
        [JsonIgnore]
        public string ImageUrlFull
        {
            get {
                return User.GetImageUrlFull(ImageUrl);
            }
        }

		public string BackgroundImageUrl { get; set; }
		public int Standing { get; set; }

		/// <summary>
		/// Puts zero and negative standings behind positive ones in ascending sorts: 0 becomes 100
		/// and -1 becomes 99, while 5 stays 5.
		/// </summary>
		public int StandingSort {
			get {
				return (Standing <= 0) ? Standing + 100 : Standing;
			}
		}

		/// <summary>
		/// Caches the first non-empty simplified TeamName; later changes to TeamName do not update
		/// it.
		/// </summary>
		private string _userName = string.Empty;

		[JsonIgnore]
		public string UserName {
			get {
				if (string.IsNullOrEmpty(_userName))
				{
					_userName = TeamName.Simplify();
				}
				return _userName;
			}
		}

		[JsonIgnore]
		public string AuthorDisplayName
		{
			get 
			{
				return AuthorDisplayNameParser.Parse(FullName);
			}
		}

		/// <summary>
		/// Returns the literal "Online", otherwise LastOnline formatted as a time interval by the
		/// LanguageManager singleton.
		/// </summary>
		public string OnlineState()
		{
			if(Online) {
				return "Online";
			}

			return Singleton<LanguageManager>.Instance.FormatTimeInterval(LastOnline);
		}



	}
}
