using System.Text.RegularExpressions;

/// <summary>
/// Checks of user input against patterns.
/// </summary>
public static class RegexHelper
{
    /// <summary>
    /// True for an e-mail address of the form name@domain.tld.
    /// </summary>
    public static bool CheckEmail(string email)
    {
        return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }
}
