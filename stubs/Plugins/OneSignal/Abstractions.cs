// Stands in for Com.OneSignal.Abstractions: the push service contract and notification shapes
// the app's handlers read.
using System;
using System.Collections.Generic;

namespace Com.OneSignal.Abstractions
{
    public interface IOneSignal
    {
        IOneSignalBuilder StartInit(string appId);

        void IdsAvailable(Action<string, string> idsAvailable);
    }

    public interface IOneSignalBuilder
    {
        IOneSignalBuilder HandleNotificationReceived(Action<OSNotification> handler);

        IOneSignalBuilder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler);

        IOneSignalBuilder InFocusDisplaying(OSInFocusDisplayOption display);

        void EndInit();
    }

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    /// <summary>
    /// Only payload and displayType are kept here, while the library's notification also carries
    /// other fields, such as whether the app was in focus.
    /// </summary>
    public class OSNotification
    {
        public OSNotificationPayload payload;
        public int displayType;
    }

    public class OSNotificationPayload
    {
        public string body;
        public Dictionary<string, object> additionalData;
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
        public OSNotificationAction action;
    }

    public class OSNotificationAction
    {
        public string actionID;
    }
}
