/// <summary>
/// Roles the server grants a signed-in user.
/// </summary>
public enum AuthRoles
{
    Translator
}
