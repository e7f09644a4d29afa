using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using evderel.ViewModels;
using evderel.ViewModels.Base;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeLanguageView : ContentPageBase
    {
        public ChangeLanguageView()
        {
            // Builds the controls declared in the paired XAML, so it must run before any named
            // element is used.
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            // Keeps the ContentPageBase appearing logic running; this page adds nothing of its
            // own.
            base.OnAppearing();


        }

    }
}
