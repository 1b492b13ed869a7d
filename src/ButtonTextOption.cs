/// <summary>
/// The label of an option dialog's button; NotificationManager shows it in the user's language.
/// </summary>
public enum ButtonTextOption
{
    Accept,
    Cancel,
    Yes
}
