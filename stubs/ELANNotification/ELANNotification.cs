// Stand-in for ELANNotification, the Android local notification service: a notification's fields, no device.

public class ELANNotification
{
    public string title;
    public string message;
    public long delay;
    public int ID;
}

public enum NotificationType
{
}
