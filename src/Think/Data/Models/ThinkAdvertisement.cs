/*
 * Describes an advertisement: its active date range, its priority and per-user use limits, its
 * display assets and texts, and its targeting rules. The role, country and language rules are
 * stored as semicolon-separated strings, and each List property parses its string again on every
 * read.
 */
using System;
using System.Collections.Generic;
using Think.Common;


namespace Think.Data.Models
{
    public class ThinkAdvertisement
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime ActiveFrom { get; set; }
        public DateTime ActiveTo { get; set; }
        public int Priority { get; set; }
        public int MaxUsePrUser { get; set; } //Maximum of times a specific user can use this
        public int MinMatchesBetweenUses { get; set; } //Minimum of matches that have been played since the user was shown
        public string AirShipTextureURL { get; set; }
        public string IconTextureURL { get; set; }
        public string ClickURL { get; set; }
        public string AffiliateHeader { get; set; }
        public string AffiliateText { get; set; }
        public string RequiredAppVersionMin { get; set; } //The minimum required appversion e.g 1.0.0.0
        public string RequiredRoles { get; set; } //Semicolon seperated string of roles
        public int RequiredAgeMin { get; set; } //Minimum age
        public string RequiredCountryCodes { get; set; } //Semicolon seperated string of country codes
        public string RequiredLanguageIds { get; set; } //Semicolon seperated string of GUIDs

        /// <summary>
        /// Builds a new list on each read. A null or blank string gives an empty list, ";;" leaves
        /// no empty entries, and a part that is not a valid GUID makes the Guid constructor throw.
        /// </summary>
        public List<Guid> RequiredLanguageIdList
        {
            get
            {
                var result = new List<Guid>();
                if (!RequiredLanguageIds.IsNullOrWhiteSpace())
                {
                    string[] splitted = RequiredLanguageIds.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < splitted.Length; i++)
                    {
                        result.Add(new Guid(splitted[i]));
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Parts are kept exactly as written, with no trimming or case change, so "DK;;SE" yields
        /// DK and SE.
        /// </summary>
        public List<string> RequiredCountryCodesList
        {
            get
            {
                var result = new List<string>();
                if (!RequiredCountryCodes.IsNullOrWhiteSpace())
                {
                    result.AddRange(RequiredCountryCodes.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }
                return result;
            }
        }

        /// <summary>
        /// The result is a separate list, so changing it does not change RequiredRoles.
        /// </summary>
        public List<string> RequiredRolesList
        {
            get
            {
                var result = new List<string>();
                if (!RequiredRoles.IsNullOrWhiteSpace())
                {
                    result.AddRange(RequiredRoles.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                }
                return result;
            }
        }
    }
}
