/*
 * Reports whether the device is connected and raises an event on changes, using the connectivity
 * plugin's handler type.
 */
using Plugin.Connectivity.Abstractions;

namespace evderel.Contracts.Services.General
{
    public interface IConnectionService
    {
        bool IsConnected { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}
