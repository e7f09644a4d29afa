using evderel.ViewModels;
using evderel.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartAddressView : ContentPageBase
    {
        CartAddressViewModel viewModel;
        public CartAddressView()
        {
            InitializeComponent();

            // Cast after InitializeComponent, where markup may set BindingContext; any other
            // context type throws InvalidCastException here.
            viewModel = (CartAddressViewModel)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the data reloads each time the page returns to view.
            viewModel.LoadData();
        }
    }
}
