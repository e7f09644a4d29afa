// Stands in for Akavache's persistent store: one JSON file per key in a folder, holding the
// value, its runtime type, the type it was stored as, and its expiry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Akavache
{
    public class FileBlobCache : IBlobCache
    {
        readonly string _folder;
        readonly object _lock = new object();

        public FileBlobCache(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
        }

        public void Insert<T>(string key, T value, DateTimeOffset? absoluteExpiration)
        {
            var entry = new Entry
            {
                Key = key,
                StoredAs = typeof(T).FullName,
                Type = value?.GetType().AssemblyQualifiedName,
                Expires = absoluteExpiration,
                Value = value == null ? JValue.CreateNull() : JToken.FromObject(value),
            };

            var json = JsonConvert.SerializeObject(entry);
            var path = PathOf(key);
            lock (_lock)
            {
                var temp = path + ".tmp";
                File.WriteAllText(temp, json);
                if (File.Exists(path))
                {
                    File.Replace(temp, path, null);
                }
                else
                {
                    File.Move(temp, path);
                }
            }
        }

        public T Get<T>(string key)
        {
            Entry entry;
            lock (_lock)
            {
                entry = Read(PathOf(key));
            }

            if (entry == null || entry.Key != key)
            {
                throw new KeyNotFoundException("The key " + key + " is not in the cache.");
            }

            var value = entry.Value ?? JValue.CreateNull();
            if (typeof(T) != typeof(object))
            {
                return value.ToObject<T>();
            }

            // Read as object: give back the type it was stored with, where that type is loaded.
            var type = entry.Type == null ? null : Type.GetType(entry.Type, false);
            return (T)(type != null ? value.ToObject(type) : value.ToObject<object>());
        }

        public void InvalidateAll<T>()
        {
            var name = typeof(T).FullName;
            lock (_lock)
            {
                foreach (var path in Directory.GetFiles(_folder, "*.json"))
                {
                    var entry = Read(path);
                    if (entry != null && (entry.StoredAs == name || entry.Type?.StartsWith(name + ", ") == true))
                    {
                        File.Delete(path);
                    }
                }
            }
        }

        /// <summary>
        /// The entry in the file, or null when there is none or it has expired (the file is then removed).
        /// </summary>
        Entry Read(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }

            // Dates inside the value stay as written, so a string is read back unchanged.
            var entry = JsonConvert.DeserializeObject<Entry>(File.ReadAllText(path), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            if (entry?.Expires != null && entry.Expires <= DateTimeOffset.Now)
            {
                File.Delete(path);
                return null;
            }

            return entry;
        }

        string PathOf(string key)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? throw new ArgumentNullException(nameof(key))));
                return Path.Combine(_folder, string.Concat(hash.Select(b => b.ToString("x2"))) + ".json");
            }
        }

        class Entry
        {
            public string Key { get; set; }
            public string StoredAs { get; set; }
            public string Type { get; set; }
            public DateTimeOffset? Expires { get; set; }
            public JToken Value { get; set; }
        }
    }
}
