/*
 * Xamarin.Forms cart page that loads its compiled XAML and keeps the page's binding context as a
 * CartViewModel field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using evderel.ViewModels.Base;
using evderel.Views.Shared;
using evderel.ViewModels;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartView : ContentPageBase
    {
        CartViewModel viewModel;

        public CartView()
        {
            InitializeComponent();

            // A non-null context of another type throws InvalidCastException here; a null context
            // leaves the field null.
            viewModel = (CartViewModel)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
