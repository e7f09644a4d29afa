/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from its XAML, compiled at
 * build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeCategopryListView : ContentView
    {
        public HomeCategopryListView()
        {
            // Builds the elements declared in the paired XAML; without this call the view renders
            // empty.
            InitializeComponent();
        }
    }
}
