/*
 * Adds a notification type and creation time to the base notification, and formats its key fields
 * separated by dashes.
 */
using Kiwi;

public class KiwiNotification : ELANNotification
{
    public KiwiNotification()
    {
    }
    public override string ToString()
    {
        return "" + notificationType + " - " + title + " - " + message + " - " + delay + " - " + ID;
    }


    public NotificationType notificationType;

    public long notificationCreatedTime;
}
