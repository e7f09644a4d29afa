// Stands in for Xamarin.Essentials' Launcher, whose published build for this machine has no
// implementation: the address goes to the device (Device.OpenUri), as the Android build does.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Device.OpenUri(uri);
            return Task.CompletedTask;
        }
    }
}
