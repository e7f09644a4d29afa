/*
 * Code-behind for a reusable content view whose layout comes entirely from its compiled XAML.
 */
using evderel.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategorySharedListView : ContentView {
        public CategorySharedListView() {
            // Builds the XAML-declared children; without this call the view shows nothing.
            InitializeComponent();
        }

    }
}
