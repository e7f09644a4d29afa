/*
 * Code-behind for a XAML page that loads its compiled layout and keeps the view model set as its
 * binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using evderel.ViewModels;
using System;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterItemsView
    {
        public FilterItemsView()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                // Logs the XAML load error, then rethrows so construction still fails.
                Console.WriteLine(ex);
                throw;
            }

            // This cast throws if the XAML sets a binding context of another type; if none is set,
            // viewModel stays null.
            viewModel = (FilterItemsViewModel)BindingContext;
        }

        private FilterItemsViewModel viewModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
