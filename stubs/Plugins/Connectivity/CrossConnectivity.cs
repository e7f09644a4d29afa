// Stands in for Plugin.Connectivity: CrossConnectivity.Current answers from this machine's network
// interfaces and raises ConnectivityChanged when the machine's network availability changes.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly Lazy<IConnectivity> _current = new Lazy<IConnectivity>(() => new Connectivity());

        public static IConnectivity Current => _current.Value;

        class Connectivity : IConnectivity
        {
            bool _wasConnected;

            public Connectivity()
            {
                _wasConnected = IsConnected;
                try
                {
                    NetworkChange.NetworkAvailabilityChanged += (s, e) => OnChanged();
                    NetworkChange.NetworkAddressChanged += (s, e) => OnChanged();
                }
                catch (Exception)
                {
                    // No change notifications on this platform; IsConnected still answers.
                }
            }

            public event ConnectivityChangedEventHandler ConnectivityChanged;

            /// <summary>
            /// True when a network is available. The app's server may be on this machine, so an
            /// operational loopback interface also counts.
            /// </summary>
            public bool IsConnected
            {
                get
                {
                    try
                    {
                        return NetworkInterface.GetIsNetworkAvailable()
                            || NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                                n.NetworkInterfaceType == NetworkInterfaceType.Loopback
                                && (n.OperationalStatus == OperationalStatus.Up || n.OperationalStatus == OperationalStatus.Unknown));
                    }
                    catch (NetworkInformationException)
                    {
                        return false;
                    }
                }
            }

            void OnChanged()
            {
                var connected = IsConnected;
                if (connected == _wasConnected)
                {
                    return;
                }

                _wasConnected = connected;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
            }
        }
    }
}
