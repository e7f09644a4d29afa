/*
 * Keeps string values by key in Application.Current.Properties and saves them after each write;
 * the two settings use their own property names as keys.
 */
using evderel.Contracts.Services.General;
using Xamarin.Forms;

namespace evderel.Services.General
{
    /// <summary>
    /// String settings kept in the application's persisted properties, like the app's other
    /// settings.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        public void AddItem(string key, string value)
        {
            Application.Current.Properties[key] = value;
            // The save is started but not awaited, so AddItem returns before the properties are
            // written.
            Application.Current.SavePropertiesAsync();
        }

        public string GetItem(string key)
        {
            // A missing key or a stored null gives null; any other stored value comes back as its
            // ToString text.
            return Application.Current.Properties.TryGetValue(key, out var value) ? value?.ToString() : null;
        }

        public string UserNameSetting
        {
            get => GetItem(nameof(UserNameSetting));
            set => AddItem(nameof(UserNameSetting), value);
        }

        public string UserIdSetting
        {
            get => GetItem(nameof(UserIdSetting));
            set => AddItem(nameof(UserIdSetting), value);
        }
    }
}
