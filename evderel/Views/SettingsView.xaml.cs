/*
 * Builds a page from its compiled XAML layout; when the page appears, it runs only the base page's
 * handling.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsView : ViewModels.Base.ContentPageBase
    {
        public SettingsView()
        {
            // Must run before any element named in the XAML is used.
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
