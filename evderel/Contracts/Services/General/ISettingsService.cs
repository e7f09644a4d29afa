/*
 * Stores and reads string settings by key, and also exposes named properties for the user name and
 * the user ID.
 */
namespace evderel.Contracts.Services.General
{
    public interface ISettingsService
    {
        void AddItem(string key, string value);
        string GetItem(string key);
        string UserNameSetting { get; set; }
        string UserIdSetting { get; set; }
    }
}
