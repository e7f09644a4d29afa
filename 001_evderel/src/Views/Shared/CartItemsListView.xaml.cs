using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using evderel.Services;
using evderel.Helpers;
using evderel.Models;
using evderel.Utility.Keys;
using evderel.Extensions;
using evderel.Utility;
using evderel.Themes;
using evderel.Intrefaces;
using Telerik.XamarinForms.Primitives;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartItemsListView : ContentView
    {
        public CartItemsListView()
        {
            InitializeComponent();
        }
    }
}
