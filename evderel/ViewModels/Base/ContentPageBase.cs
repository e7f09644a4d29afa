/*
 * Base page for the app's screens that applies the theme's white background, hides the navigation
 * bar and back button, and takes its layout direction from the shared helper.
 */
using evderel.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Application = Xamarin.Forms.Application;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace evderel.ViewModels.Base
{
    public class ContentPageBase : ContentPage
    {
        protected ContentPageBase()
        {
            BackgroundColor = (Color)Application.Current.Resources["ThemeWhiteColor"];
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            
            // Keeps page content inside the iOS safe area.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            this.FlowDirection = Helper.FlowDirection;
        }
    }
}
