// Stands in for Plugin.Settings.Abstractions.ISettings: the generic get and set the app calls.
namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        /// <summary>
        /// The value saved under key, or defaultValue when none is saved.
        /// </summary>
        T GetValueOrDefault<T>(string key, T defaultValue);

        /// <summary>
        /// Saves value under key; true when saved.
        /// </summary>
        bool AddOrUpdateValue<T>(string key, T value);
    }
}
