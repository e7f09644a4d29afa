/*
 * Code-behind for a Xamarin.Forms XAML view; it adds no logic beyond loading its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using evderel.Services;
using evderel.Models;
using evderel.Extensions;
using evderel.Utility;
using Telerik.XamarinForms.Primitives;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartItemsListView : ContentView
    {
        public CartItemsListView()
        {
            // Builds the elements declared in the XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
