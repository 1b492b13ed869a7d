/*
 * Holds an IP address string with latitude, longitude, city, country, country code and time zone;
 * it has no logic.
 */
using System;

namespace Think.Data.Models {
	public class Location {
		public Location() {

		}

		public string IP { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public string City { get; set; }
		public string Country { get; set; }
		public string CountryCode { get; set; }
		public string TimeZone { get; set; }
	}
}
