/*
 * Code-behind that loads its XAML markup, then keeps the CategoryViewModel taken from its binding
 * context; when the view appears, it only runs the base behavior.
 */
using FFImageLoading;
using evderel.AppResources;
using evderel.ViewModels;
using Plugin.Multilingual;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryView
    {
        readonly CategoryViewModel viewModel;

        public CategoryView()
        {
            InitializeComponent();

            // Runs after InitializeComponent so that any binding context set by the markup is
            // already in place; a context of another type makes this cast throw, and a null one
            // leaves viewModel null.
            viewModel = (CategoryViewModel)BindingContext;

        }

        #region This Will Trigger When The UI Drawn Completed.
        protected override void OnAppearing()
        {
            base.OnAppearing();

        }
        #endregion

    }
}
