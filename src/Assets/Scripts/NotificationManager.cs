/*
 * Starts OneSignal push notifications with an empty handler for opened notifications, and displays
 * notifications that arrive while the app is in focus.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    void Start()
    {
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
                 .HandleNotificationOpened(HandleNotificationOpened)
                 .EndInit();

        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    // Gets called when the player opens the notification.
    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }
}
