/*
 * Code-behind for a compiled-XAML search page that builds its controls when constructed and leaves
 * appearing behaviour to the base page.
 */
using evderel.Utility;
using evderel.ViewModels.Base;
using evderel.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchView : ContentPageBase
    {
        public SearchView()
        {
            // Creates the XAML-declared controls, so it must run before any code uses them.
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
	}
}
