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

        class FileSettings : ISettings
        {
            readonly object _lock = new object();

            public T GetValueOrDefault<T>(string key, T defaultValue, string fileName = null)
            {
                lock (_lock)
                {
                    var values = Load(fileName);
                    return values.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
                }
            }

            public bool AddOrUpdateValue<T>(string key, T value, string fileName = null)
            {
                lock (_lock)
                {
                    var values = Load(fileName);
                    values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                    File.WriteAllText(PathOf(fileName), values.ToString(Formatting.Indented));
                    return true;
                }
            }

            static JObject Load(string fileName)
            {
                var path = PathOf(fileName);
                if (!File.Exists(path))
                {
                    return new JObject();
                }

                using (var reader = new JsonTextReader(new StreamReader(path)) { DateParseHandling = DateParseHandling.None })
                {
                    return JObject.Load(reader);
                }
            }

            static string PathOf(string fileName) =>
                Path.Combine(Plugins.DataFolder.Path, (string.IsNullOrEmpty(fileName) ? "Settings" : fileName) + ".json");
        }
    }
}
