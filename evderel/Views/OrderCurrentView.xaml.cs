/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML and keeps its binding context
 * as an order view model.
 */
using evderel.ViewModels;
using evderel.Utility;
using evderel.ViewModels.Base;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderCurrentView : ContentPageBase
    {
        OrderCurrentViewModel viewModel;

        public OrderCurrentView()
        {
            InitializeComponent();

            // Runs after InitializeComponent so any context set by the XAML is read; a different
            // type throws InvalidCastException, and null leaves the field null.
            viewModel = (OrderCurrentViewModel)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
