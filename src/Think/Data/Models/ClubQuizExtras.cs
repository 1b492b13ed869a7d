/*
 * Presentation extras for a club quiz: background, sponsor and club logo images stored as relative
 * paths and turned into full paths by JSON-ignored getters, plus promotion text, link text and
 * link. The background and logo getters return an empty string when no path is set, but the
 * sponsor getter falls back to a default sponsor image, so it is never empty.
 */
using Newtonsoft.Json;

namespace Think.Data.Models
{
	public class ClubQuizExtras
	{
		public ClubQuizExtras()
		{}

		public string BackgroundImageURL { get; set; }
		[JsonIgnore]
		public string BackgroundImageURLFull
		{
			get {
				return string.IsNullOrEmpty(BackgroundImageURL) 
						? string.Empty
						: "https://pelbenix.blob.core.windows.net/minigame-cover/" + BackgroundImageURL;
			}
		}

		public string SponsorImageURL { get; set; }
		[JsonIgnore]
		public string SponsorImageURLFull
		{
			get {
				return string.IsNullOrEmpty(SponsorImageURL)
						? "https://pelbenix.blob.core.windows.net/sponsor-images/default.png"
						: "https://pelbenix.blob.core.windows.net/sponsor-images/" + SponsorImageURL;
			}
		}

		public string ClubLogoImageURL { get; set; }
		[JsonIgnore]
		public string ClubLogoImageURLFull
		{
			get {
				return string.IsNullOrEmpty(ClubLogoImageURL) 
						? string.Empty
						: "https://pelbenix.blob.core.windows.net/club-logos/" + ClubLogoImageURL;
			}
		}

		public string PromotionString { get; set; }

		public string PromotionLinkText { get; set; }

		public string PromotionURL { get; set; }
	}
}
