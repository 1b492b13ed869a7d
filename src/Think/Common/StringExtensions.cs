using System.Globalization;
using System.Linq;
using System.Text;

namespace Think.Common
{
    /// <summary>
    /// String helpers for names and search: accents removed, user-name form, null-safe blank test.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// The text without accents: "Müller" gives "Muller".
        /// </summary>
        public static string RemoveDiacritics(this string text)
        {
            var decomposed = text.Normalize(NormalizationForm.FormD);
            var kept = decomposed.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(kept.ToArray()).Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// The user-name form of a name: lower case letters and digits only, without accents; "FC
        /// Dånsk 1" gives "fcdansk1".
        /// </summary>
        public static string Simplify(this string text)
        {
            return new string(text.RemoveDiacritics().ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
        }

        public static bool IsNullOrWhiteSpace(this string text)
        {
            return string.IsNullOrWhiteSpace(text);
        }
    }
}
