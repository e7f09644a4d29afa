/*
 * Profile editing page that takes its view model from the binding context and reloads its data
 * each time the page appears.
 */
using evderel.ViewModels;
using evderel.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileView : ContentPageBase
    {
        EditProfileViewModel viewModel;
        public EditProfileView()
        {
            InitializeComponent();
            viewModel = (EditProfileViewModel)this.BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Skips loading when the binding context was null at construction.
            viewModel?.LoadData();
        }
    }
}
