/*
 * Code-behind for a reusable Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderTrackListView : ContentView
    {
        public OrderTrackListView()
        {
            // Builds the XAML-defined children, which are absent until this runs.
            InitializeComponent();
        }
    }
}
