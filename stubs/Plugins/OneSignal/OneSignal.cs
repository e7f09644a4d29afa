// Stands in for Com.OneSignal: the push service. Nothing is registered and no device id exists,
// so no handler or IdsAvailable callback is ever called.
using System;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new OneSignalService();

        class OneSignalService : IOneSignal
        {
            public IOneSignalBuilder StartInit(string appId) => new Builder();

            public void IdsAvailable(Action<string, string> idsAvailable)
            {
                // No push registration happens here, so there is never an id to report.
            }
        }

        class Builder : IOneSignalBuilder
        {
            public IOneSignalBuilder HandleNotificationReceived(Action<OSNotification> handler) => this;

            public IOneSignalBuilder HandleNotificationOpened(Action<OSNotificationOpenedResult> handler) => this;

            public IOneSignalBuilder InFocusDisplaying(OSInFocusDisplayOption display) => this;

            public void EndInit()
            {
            }
        }
    }
}
