namespace Think.Common
{
    /// <summary>
    /// Turns a full name into the short name shown for an author.
    /// </summary>
    public static class AuthorDisplayNameParser
    {
        /// <summary>
        /// The first word is the first name, the rest the last name: "John Ole Smith" gives
        /// "J. Ole Smith".
        /// </summary>
        public static string Parse(string fullName)
        {
            var parts = fullName.Split(new[] { ' ' }, 2);
            return UserHelper.GetDisplayName(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
        }
    }
}
