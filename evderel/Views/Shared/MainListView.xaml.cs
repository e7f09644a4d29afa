/*
 * Reusable Xamarin.Forms view whose whole layout comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainListView : ContentView
    {
        public MainListView()
        {
            // Builds the XAML-declared children; named elements are unset until this runs.
            InitializeComponent();

        }
    }
}
