/*
 * Stores the signed-in User in the shared CrossSettings store, under the key "User".
 */
using evderel.Extensions;
using evderel.Models;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;

namespace evderel.Utility
{
    public static class AppSettings
    {
        private static ISettings Settings => CrossSettings.Current;

        public static User User
        {
            // Passes null as the default to read when no User is stored.
            get => Settings.GetValueOrDefault<User>(nameof(User), null);
            set => Settings.AddOrUpdateValue<User>(nameof(User), value);
        }
     

    }
}
