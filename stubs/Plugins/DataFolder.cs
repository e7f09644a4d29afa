// Shared by the Akavache and Plugin.Settings stand-ins: the folder where they keep their files.
using System;
using System.IO;
using Akavache;

namespace Plugins
{
    internal static class DataFolder
    {
        /// <summary>
        /// EVDEREL_DATA when set, else the user's local application data folder, joined with
        /// BlobCache.ApplicationName. Created on first use.
        /// </summary>
        public static string Path
        {
            get
            {
                var root = Environment.GetEnvironmentVariable("EVDEREL_DATA");
                if (string.IsNullOrEmpty(root))
                {
                    root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
                }

                var path = System.IO.Path.Combine(root, BlobCache.ApplicationName);
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
