// Stand-in for the OneSignal push SDK for Unity (OneSignal): only the members the game calls.
// Nothing registers: no player id is ever given and no notification arrives, so the kept handlers are never raised.
using System.Collections.Generic;

public class OSNotificationPayload
{
    public string notificationID;
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OneSignal
{
    public enum LOG_LEVEL { NONE, VERBOSE }
    public enum OSInFocusDisplayOption { Notification }
    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public static LOG_LEVEL LogLevel, VisualLogLevel;
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();
    public static UnityBuilder Builder { get; private set; }
    public static IdsAvailableCallback IdsAvailableDelegate { get; private set; }

    public class UnityBuilder
    {
        public string appId;
        public NotificationReceived notificationReceivedDelegate;
        public NotificationOpened notificationOpenedDelegate;
        public OSInFocusDisplayOption displayOption;
        public bool initialized;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate) { notificationReceivedDelegate = inNotificationReceivedDelegate; return this; }
        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate) { notificationOpenedDelegate = inNotificationOpenedDelegate; return this; }
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) { displayOption = display; return this; }
        public void EndInit() => initialized = true;
    }

    public static void SetLogLevel(LOG_LEVEL inLogLevel, LOG_LEVEL inVisualLevel) { LogLevel = inLogLevel; VisualLogLevel = inVisualLevel; }
    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null) => Builder = new UnityBuilder { appId = appID };
    public static void IdsAvailable(IdsAvailableCallback inIdsAvailableDelegate) => IdsAvailableDelegate = inIdsAvailableDelegate;
    public static void SendTag(string tagName, string tagValue) => Tags[tagName] = tagValue;

    // No notification was ever shown: nothing to clear.
    public static void ClearOneSignalNotifications() { }
}
