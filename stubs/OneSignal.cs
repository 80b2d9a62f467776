// Stand-in for the OneSignal push SDK: no push service. It keeps the app id and the opened-notification handler and prints that it initialised.
public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public static OSInFocusDisplayOption inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
    public static string appId;
    public static NotificationOpened notificationOpened;

    /// <summary>
    /// This stub ignores googleProjectNumber; the real SDK uses it.
    /// </summary>
    public static OneSignal StartInit(string appId, string googleProjectNumber)
    {
        OneSignal.appId = appId;
        return new OneSignal();
    }

    public OneSignal HandleNotificationOpened(NotificationOpened handler)
    {
        notificationOpened = handler;
        return this;
    }

    public void EndInit()
    {
        UnityEngine.Debug.Log("OneSignal initialised for " + appId);
    }
}

public class OSNotificationOpenedResult
{
}
