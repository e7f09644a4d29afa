// Stands in for Plugin.Settings: CrossSettings.Current keeps named values as JSON in a file in the
// app's data folder (the cache's folder), so they survive a restart.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        /// <summary>
        /// Values go to one JSON file under the data folder and are read again on every call,
        /// unlike the library, which keeps them in the platform's preferences store.
        /// </summary>
        class FileSettings : ISettings
        {
            readonly object _lock = new object();

            public T GetValueOrDefault<T>(string key, T defaultValue)
            {
                lock (_lock)
                {
                    var values = Load(PathOf());
                    return values.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
                }
            }

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                lock (_lock)
                {
                    var path = PathOf();
                    var values = Load(path);
                    values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                    File.WriteAllText(path, values.ToString(Formatting.Indented));
                    return true;
                }
            }

            static JObject Load(string path)
            {
                if (!File.Exists(path))
                {
                    return new JObject();
                }

                using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None })
                {
                    return JObject.Load(reader);
                }
            }

            static string PathOf() => Path.Combine(Plugins.DataFolder.Path, "Settings.json");
        }
    }
}
