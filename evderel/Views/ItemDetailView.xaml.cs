/*
 * Code-behind for a compiled XAML page that builds its components and then keeps the page's
 * binding context as an item detail view model.
 */
using evderel.ViewModels;
using evderel.ViewModels.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemDetailView : ContentPageBase
    {
        ItemDetailViewModel viewModel = null;
        public ItemDetailView()
        {
            try
            {
                InitializeComponent();
            }
            catch(Exception ex)
            {
                // The error is logged and rethrown unchanged, so construction still fails.
                Console.WriteLine(ex);
                throw;
            }

            // Runs after InitializeComponent. A null context stays null, and any other type makes
            // the cast throw.
            viewModel = (ItemDetailViewModel)BindingContext;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
