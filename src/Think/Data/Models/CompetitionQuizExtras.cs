/*
 * Presentation extras for a competition quiz, shaped like the club variant: relative background,
 * sponsor and logo image paths with JSON-ignored getters that append them to fixed storage
 * folders, plus promotion text and link. Every getter returns an empty string when its path is
 * empty, and the logo is read from the same folder as club logos.
 */
using Newtonsoft.Json;

namespace Think.Data.Models
{
	public class CompetitionQuizExtras
	{
		public CompetitionQuizExtras()
		{}

		public string BackgroundImageURL { get; set; }
		[JsonIgnore]
		public string BackgroundImageURLFull
		{
			get {
				return string.IsNullOrEmpty(BackgroundImageURL) 
						? string.Empty
						: "https://pelbenix.blob.core.windows.net/minigame-cover/"+BackgroundImageURL ;
			}
		}

		public string SponsorImageURL { get; set; }
		[JsonIgnore]
		public string SponsorImageURLFull
		{
			get {
				return string.IsNullOrEmpty(SponsorImageURL)
						? string.Empty 
						: "https://pelbenix.blob.core.windows.net/sponsor-images/"+SponsorImageURL ;
			}
		}

		public string CompetitionLogoImageURL { get; set; }
		[JsonIgnore]
		public string CompetitionLogoImageURLFull
		{
			get {
				return string.IsNullOrEmpty(CompetitionLogoImageURL) 
						? string.Empty
						: "https://pelbenix.blob.core.windows.net/club-logos/"+CompetitionLogoImageURL;
			}
		}

		public string PromotionString { get; set; }

		public string PromotionLinkText { get; set; }

		public string PromotionURL { get; set; }
	}
}
