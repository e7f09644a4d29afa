/*
 * Hands connectivity state and the change event straight through to CrossConnectivity.Current.
 */
using evderel.Contracts.Services.General;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;

namespace evderel.Services.General
{
    public class ConnectionService : IConnectionService
    {
        public bool IsConnected => CrossConnectivity.Current.IsConnected;

        /// <summary>
        /// The add and remove accessors pass handlers directly to the plugin. A handler added here
        /// must be removed here too for the plugin to drop it.
        /// </summary>
        public event ConnectivityChangedEventHandler ConnectivityChanged
        {
            add { CrossConnectivity.Current.ConnectivityChanged += value; }
            remove { CrossConnectivity.Current.ConnectivityChanged -= value; }
        }
    }
}
