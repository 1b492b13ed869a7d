/// <summary>
/// Payload carried as JSON in a local notification's extra data, from LocalPushScheduler to
/// LocalPushReciever.
/// </summary>
public class LocalPushNotificationData
{
}
