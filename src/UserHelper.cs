using Think.Common;

/// <summary>
/// Helpers for showing users.
/// </summary>
public static class UserHelper
{
    /// <summary>
    /// First initial and last name ("J. Smith"), or whichever of the two names is given.
    /// </summary>
    public static string GetDisplayName(string firstName, string lastName)
    {
        if (firstName.IsNullOrWhiteSpace())
        {
            return lastName.IsNullOrWhiteSpace() ? string.Empty : lastName.Trim();
        }
        if (lastName.IsNullOrWhiteSpace())
        {
            return firstName.Trim();
        }
        return firstName.Trim().Substring(0, 1) + ". " + lastName.Trim();
    }
}
