/*
 * Notification entry points that, as shown, each only write a log line; nothing is scheduled, and
 * seconds appears only in the message text.
 */
using UnityEngine;

public static class BingoNotifications
{
    public static void Initialize()
    {
        Debug.Log("[Notifications] Initialize");
    }

    public static void ScheduleRepeatingNotification()
    {
        Debug.Log("[Notifications] Schedule repeating notification every 24h");
    }

    public static void SendDaylyRewardNotification(double seconds)
    {
        Debug.Log("[Notifications] Schedule daily reward notification in " + seconds + "s");
    }
}
