// Stands in for Plugin.DeviceInfo: CrossDeviceInfo.Current.AppVersion is the running program's
// assembly version.
using System.Reflection;

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        string AppVersion { get; }
    }

    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceInfo();

        class DeviceInfo : IDeviceInfo
        {
            public string AppVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "1.0";
        }
    }
}
