// Stands in for Plugin.DeviceInfo: CrossDeviceInfo.Current.AppVersion is the running program's
// version as major.minor, like an Android version name.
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
            public string AppVersion => Assembly.GetEntryAssembly()?.GetName().Version?.ToString(2) ?? "1.0";
        }
    }
}
