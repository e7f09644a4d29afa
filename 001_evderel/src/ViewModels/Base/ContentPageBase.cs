using evderel.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace evderel.ViewModels.Base
{
    public class ContentPageBase : ContentPage
    {
        protected ContentPageBase()
        {
            BackgroundColor = (Color)Application.Current.Resources["ThemeWhiteColor"];
            NavigationPage.SetHasNavigationBar(this, false);
            NavigationPage.SetHasBackButton(this, false);
            
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            this.FlowDirection = Helper.FlowDirection;
        }
    }
}
