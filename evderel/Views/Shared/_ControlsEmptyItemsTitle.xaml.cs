/*
 * Code-behind for a reusable Xamarin.Forms view whose content comes entirely from its compiled
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace evderel.Views.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class _ControlsEmptyItemsTitle : ContentView
    {
        public _ControlsEmptyItemsTitle()
        {
            // Builds the children declared in the XAML; without this call the view has no content.
            InitializeComponent();
        }
    }
}
