// Stands in for Akavache's BlobCache: the application name and the LocalMachine store.
using System;
using System.Reflection;

namespace Akavache
{
    public static class BlobCache
    {
        static string _applicationName = Assembly.GetEntryAssembly()?.GetName().Name ?? "Default";
        static readonly object _lock = new object();
        static IBlobCache _localMachine;

        /// <summary>
        /// Names the folder the store uses; set it before LocalMachine is first used.
        /// </summary>
        public static string ApplicationName
        {
            get => _applicationName;
            set => _applicationName = string.IsNullOrEmpty(value) ? throw new ArgumentException("ApplicationName") : value;
        }

        /// <summary>
        /// The file-backed store under the data folder; opened on first use.
        /// </summary>
        public static IBlobCache LocalMachine
        {
            get
            {
                lock (_lock)
                {
                    return _localMachine ?? (_localMachine = new FileBlobCache(System.IO.Path.Combine(Plugins.DataFolder.Path, "BlobCache")));
                }
            }
        }
    }
}
