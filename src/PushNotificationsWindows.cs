/// <summary>
/// Subclass of Pushwoosh that adds no members of its own.
/// </summary>
public class PushNotificationsWindows : Pushwoosh {
}
